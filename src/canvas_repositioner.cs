/*
 * Places the HUD elements once at Start from the canvas rect, whose origin is its centre, so later
 * size changes are not applied.
 */
using UnityEngine;

public class Canvas_Repositioner : MonoBehaviour {
	public GameObject text_money;
    public GameObject button_continue;

    public GameObject bar_right;
    public GameObject button_close_misc;

    public GameObject clicktobuild;
    public RectTransform canv;
    // Use this for initialization
    void Start () {
        Set_Resolution();
    }
    void Set_Resolution() {
        // On a 1920 x 1080 canvas the money text lands at (-960 + 100, 540 - 55) = (-860, 485),
        // near the top-left corner.
        text_money.transform.localPosition = new Vector3(canv.rect.width*-0.5f+100, canv.rect.height*0.5f-55, 0);
        button_continue.transform.localPosition = new Vector3(canv.rect.width*-0.5f+128, canv.rect.height*-0.5f+42, 0);
        bar_right.transform.localPosition = new Vector3(canv.rect.width*0.5f, canv.rect.height*0f, 0);
        button_close_misc.transform.localPosition = new Vector3(canv.rect.width*0.5f, canv.rect.height*0.5f, 0);

        clicktobuild.transform.localPosition = new Vector3(canv.rect.width*0f, canv.rect.height*-0.5f, 0);
    }

}
