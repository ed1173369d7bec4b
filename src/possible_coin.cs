/*
 * On start, if the scene allows coins, it rolls against 70% (high) or 35% (half). On success it
 * spawns a child at its own position: a UFO, or a coin that is silver 80% of the time and gold
 * otherwise. Space variants are used when level mod 4 is 1.
 */
using UnityEngine;

public class possible_coin : MonoBehaviour {
	public enum PROBABILITY{
		high,
		half
	}
	public enum TYPE{
		silver_coin,
		UFO
	}
	public TYPE type_;
	public PROBABILITY probability;

	void Start () {
		if(!Scenic_controller.scenicCtr.allow_coins)
			return;
		
		float rand=0;
		switch(probability){
		case PROBABILITY.high:
			rand=0.7f;break;
		case PROBABILITY.half:
			rand=0.35f;break;
		}
		
		if(Random.value<rand){
			GameObject g=null;
			switch(type_){
			
			case TYPE.UFO:
				g=Scenic_controller.scenicCtr.type_UFO;
				break;
			case TYPE.silver_coin:
				if(Random.value>0.2f){
					if(Game_Data.LEVEL%4==1){//space mission
						g=Scenic_controller.scenicCtr.type_silver_space;
					}else{
						g=Scenic_controller.scenicCtr.type_silver;
					}
				}else{
					if(Game_Data.LEVEL%4==1){//space mission
						g=Scenic_controller.scenicCtr.type_gold_space;
					}else{
						g=Scenic_controller.scenicCtr.type_gold;
					}
				}
				break;
			}
			GameObject t=Instantiate(g) as GameObject;
			t.transform.parent=transform;
			t.transform.localPosition=Vector3.zero;
		}
	}

}
