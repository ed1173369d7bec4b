/*
 * Gives the rigidbody a random spin axis, with angular speed equal to spin.
 */
using UnityEngine;

public class asteroid : MonoBehaviour {
	public float spin;
	void Start () {
		GetComponent<Rigidbody>().angularVelocity=Random.insideUnitSphere.normalized*spin;
	}
}
