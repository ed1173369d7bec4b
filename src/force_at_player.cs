/*
 * Homing projectile: FIRE sets its speed, direction and turn rate. Each step it moves along dir
 * and bends dir toward the ship. It destroys itself on touching anything not tagged ENEMY or
 * bad_hit.
 */
using UnityEngine;

public class force_at_player : MonoBehaviour {
	float speed;
	Vector3 dir;
	public float lerp=0.3f;
	public void FIRE(float speed,Vector3 dir,float lerp){
		this.speed=speed;
		this.dir=dir;
		this.lerp=lerp;
	}
	void OnTriggerEnter(Collider c){
		if(c.tag=="ENEMY")return;
		if(c.tag=="bad_hit")return;
		
		Destroy(this.gameObject);
	}
	
	void FixedUpdate(){
		transform.position+=dir*speed;
		transform.LookAt(transform.position+dir);
		
		Vector3 _dir=(Ship_Controller.ship.transform.position-transform.position).normalized;
		
		dir=Vector3.Lerp(dir,_dir,Time.fixedDeltaTime*lerp);
	}
}
