/*
 * Moves forward at the ship's flying speed, with a 0.6 boost for the first 1.4–1.7 s. After that
 * it also drifts at 0.2 units per step toward a random x/y point inside the ship's allowed area.
 * Each time it arrives, it waits 1.5 s and then picks a new point.
 */
using UnityEngine;
using System.Collections;

public class fly_by : MonoBehaviour {
	Vector3 new_pos;
	bool do_bounce=false;
	float extra_speed=0;
	bool generating_new=false;
	
	void Start () {
		StartCoroutine(initial_boost());
	}
	IEnumerator initial_boost(){
		extra_speed=0.6f;
		yield return new WaitForSeconds(Random.Range(1.4f,1.7f));
		extra_speed=0;
		do_bounce=true;
		create_new_pos();
	}
	void create_new_pos(){
		float min_space=2;
		float x=Random.Range(-Ship_Controller.shipCtr.ship_max_position.x+min_space,Ship_Controller.shipCtr.ship_max_position.x-min_space);
		// The lower y bound is fixed at -3 rather than mirrored from the ship's maximum.
		float y=Random.Range(-5+min_space,Ship_Controller.shipCtr.ship_max_position.y-min_space);
		
		new_pos=new Vector3(x,y,0);
		
	}
	IEnumerator make_new(){
		yield return new WaitForSeconds(1.5f);
		create_new_pos();
		generating_new=false;
	}
	void FixedUpdate () {
		transform.position=transform.position+Vector3.forward*(Ship_Controller.FLY_SPEED+extra_speed);
		
		if(do_bounce){
			Vector3 target=new Vector3(new_pos.x,new_pos.y,transform.position.z);
			if(Vector3.Distance(transform.position,target)<1f){
				// generating_new keeps only one make_new coroutine running while the object sits
				// at its target.
				if(!generating_new){
					generating_new=true;
					StartCoroutine(make_new());
				}
			}else{
				transform.position+=(target-transform.position).normalized*0.2f;
			}
		}
	}
}
