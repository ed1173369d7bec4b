/*
 * Pressing begin fades the splash group toward full opacity and loads BuildScene half a second
 * later.
 */
using UnityEngine;
using System.Collections;

public class title_ctr : MonoBehaviour 
{
	public CanvasGroup splash;

	bool doHide;


	public void begin_pressed()
	{
		doHide = true;
		StartCoroutine (goto_build ());
	}
	
	void FixedUpdate () 
	{

		if(doHide)
		{
			splash.alpha = Mathf.Lerp(splash.alpha, 1, Time.fixedDeltaTime * 10);
		}
	}

	IEnumerator goto_build()
	{
		yield return new WaitForSeconds(.5f);

		Application.LoadLevel("BuildScene");
	}
	
}
