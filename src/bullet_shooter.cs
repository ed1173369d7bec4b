/*
 * Enemy gun that loops forever. Each time it waits a random delay; then, unless the game is paused
 * and only while the player ship is within 150 units, it aims near the ship, spawns a bullet and
 * launches it homing. The bullet's speed rises with the level.
 */
using UnityEngine;
using System.Collections;

public class bullet_shooter : MonoBehaviour {
	
	public enum RATE{
		normal,
		faster
	}
	public GameObject bullet_type;
	public RATE rate_;
	void Start () {
		StartCoroutine(FIRE());
	}
	
	IEnumerator FIRE(){
		while(true){
			// Difficulty is the level's share of the hardest level, clamped to 0–1. Example: level
			// 5 of 10 gives 0.5, so the wait is 1.0–3.0 s and the bullet speed below is 1.5.
			float decrease=Mathf.Clamp((float)Game_Data.LEVEL/(float)Game_Data.HARDEST_LEVEL*1.0f,0f,1);
			if(rate_==RATE.normal){
				yield return new WaitForSeconds(1.5f+Random.value*2-decrease);
			}else{
				yield return new WaitForSeconds(1.5f+Random.value*2-decrease);
			}
			if(!Scenic_controller.PAUSED)
				if((transform.position-Ship_Controller.ship.transform.position).magnitude<150){
					// Aim is offset forward by up to 19 units along z, so shots lead the ship.
					transform.LookAt(Ship_Controller.ship.transform.position+Vector3.forward*(float)Random.Range(0,20));
					
					GameObject shoot=Instantiate(bullet_type) as GameObject;
					shoot.transform.position=transform.position;
					
					// A shot sound plays only when the shooter is ahead of the ship along z.
					if(transform.position.z>Ship_Controller.ship.transform.position.z){
						if(Random.value<0.5f){
							SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.enemy_shoot, 0.15f);
						}else{
							SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.enemy_shootB, 0.15f);
						}
					}
					float speed=1+Mathf.Clamp((float)Game_Data.LEVEL/(float)Game_Data.HARDEST_LEVEL*1.0f,0f,1);
					shoot.GetComponent<force_at_player>().FIRE(speed,transform.rotation*Vector3.forward,0.3f);
				}
		}
	}
}
