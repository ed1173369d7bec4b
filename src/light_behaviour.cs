/*
 * Blinks every half second by toggling the flare and the mesh together, while the flare keeps
 * facing the main camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class light_behaviour : MonoBehaviour {
	
	public GameObject flare;
	bool vis=true;
	
	void Start(){
		StartCoroutine(blink());
	}
	void FixedUpdate () {
		flare.transform.LookAt(Camera.main.transform.position);
	}
	
	IEnumerator blink(){
		while(true){
			yield return new WaitForSeconds(0.5f);
			vis=!vis;
			flare.SetActive(vis);
			GetComponent<MeshRenderer>().enabled=vis;
		}
	}
}
