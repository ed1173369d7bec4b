/*
 * Turret that runs two loops once it is enabled. Every second, if it has no target, it picks the
 * first active enemy within 100 units. Every 2–3 seconds it hits that target for 2 damage. Each
 * physics step it faces the target and eases the beam back from a firing flash.
 */
using UnityEngine;
using System.Collections;

public class auto_turret : MonoBehaviour {
	public LineRenderer L;
	
	GameObject TARGET;
	Color green=new Color(0,1,0,0.5f);
	Color c=Color.white;
	float W=0.05f;
	
	void OnEnable () {
		
		StartCoroutine(search_for_targets());
		StartCoroutine(do_shoot());
	}
	
	IEnumerator search_for_targets(){
		while(true){
			yield return new WaitForSeconds(1);
			if(canvas_repositioner_b.canv_repo!=null){
				// A completed level clears the target, so the turret stops firing.
				if(canvas_repositioner_b.canv_repo.COMPLETE)
					TARGET=null;
				else if(TARGET==null && Scenic_controller.scenicCtr!=null){
					for(int i=0;i<Scenic_controller.scenicCtr.active_enemies.Count;i++){
						if(Vector3.Distance(transform.position,Scenic_controller.scenicCtr.active_enemies[i].transform.position)<100){
							TARGET=Scenic_controller.scenicCtr.active_enemies[i];
							break;
						}
					}
					// Idle pose when no enemy is in range.
					if(TARGET==null){
						transform.localRotation=Quaternion.Euler(0,180,0);
					}
				}
			}
		}
	}
	IEnumerator do_shoot(){
		while(true){
			yield return new WaitForSeconds(Random.Range(2f,3f));
			if(TARGET!=null){
				c=Color.white;
				W=3;
				TARGET.GetComponent<ENEMY>().HIT(2,false);
				SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.autolaser_fire, 0.3f);
			}
		}
	}
	void FixedUpdate () {
		if(TARGET!=null){
			transform.LookAt(TARGET.transform.position);
		}
		
		// Firing sets width 3 and white; this decays both toward a thin 0.05 translucent green at
		// a rate of 3 per second.
		W=Mathf.Lerp(W,0.05f,Time.fixedDeltaTime*3);
		c=Color.Lerp(c,green,Time.fixedDeltaTime*3);
		
		L.SetWidth(W,W);
		L.SetColors(c,c);
	}
}
