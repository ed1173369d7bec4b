/*
 * On its first contact with anything other than a ring, it destroys itself, spawns the hit effect
 * and plays a sound. It then deals 10.5 damage to every ENEMY-tagged object within 20 units.
 */
using UnityEngine;

public class bomb : MonoBehaviour {
	bool active=true;
	void OnTriggerEnter(Collider c){
		if(!active)return;
		if(c.tag=="RING"||c.tag=="gRing")
			return;
		active=false;
		Destroy(gameObject);
		GameObject B=Instantiate(Scenic_controller.scenicCtr.HIT_bomb) as GameObject;
		B.transform.position=transform.position;
		SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.hitBomb,0.05f);
		//effect
		
		GameObject[] g=GameObject.FindGameObjectsWithTag("ENEMY");
		for(int i=0;i<g.Length;i++){
			if(Vector3.Distance(g[i].transform.position,transform.position)<20)
				g[i].GetComponent<ENEMY>().HIT(10.5f,false);
		}
	}
}
