/*
 * Score popup that slides down and fades, then destroys itself after 100 physics steps; alpha
 * holds at 0.9 until the counter drops below that.
 */
using UnityEngine;

public class pointGain : MonoBehaviour {
	public CanvasGroup C;
	float a=2;
	void FixedUpdate () {
		a-=0.02f;
		if(a<0){
			Destroy(gameObject);
		}
		C.alpha=Mathf.Clamp(a,0,0.9f);
		transform.localPosition+=Vector3.down*0.22f;
	}
}
