/*
 * Spins the ring 8 degrees per physics step; end stops the animation and destroys the object.
 */
using UnityEngine;

public class Spin : MonoBehaviour {
	public GameObject ring;
	void FixedUpdate () {
		ring.transform.Rotate(Vector3.up,8);
	}
	public void end(){
		GetComponent<Animation>().Stop();
		Destroy(gameObject);
	}
}
