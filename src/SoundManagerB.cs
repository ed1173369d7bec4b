/*
 * Holds the shared build-room audio sources and clips and publishes this instance through
 * soundManager once Start runs.
 */
using UnityEngine;

public class SoundManagerB : MonoBehaviour {
	public static SoundManagerB soundManager;
	public AudioSource source,looping_thrust,looping_shield;

	//build room
	public AudioClip generic_click,build_sound,sell_sound,appear_thruster,appear_shield,appear_cannon;


	// Use this for initialization
	void Start () {
		soundManager=this;
	}

}
