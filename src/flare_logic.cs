/*
 * Rotates the flare by a random angle about its forward axis each physics step, making it flicker.
 */
using UnityEngine;

public class flare_logic : MonoBehaviour {
	void FixedUpdate () {
		transform.RotateAround(transform.position,transform.forward,Random.Range(-85,85));
	}
}
