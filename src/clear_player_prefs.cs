using UnityEngine;

public class clear_player_prefs : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Erases all saved data, high scores included, whenever this object starts.
		PlayerPrefs.DeleteAll();
	}
}
