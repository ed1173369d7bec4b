/*
 * Turns this object every physics step to face the player's ship.
 */
using UnityEngine;

public class turret_head : MonoBehaviour 
{


	void FixedUpdate () 
	{
	
		transform.LookAt (Ship_Controller.ship.transform.position);
	
	}
}
