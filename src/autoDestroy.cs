/*
 * Destroys its own object a set number of seconds after it starts, using a coroutine.
 */
using UnityEngine;
using System.Collections;

public class autoDestroy : MonoBehaviour {
	public float seconds=2;
	void Start () {
		StartCoroutine(destroy());
	}
	
	IEnumerator destroy(){
		yield return new WaitForSeconds(seconds);
		Destroy(gameObject);
	}
}
