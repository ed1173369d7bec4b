/*
 * Slides two bars between the canvas centre (CLOSE) and the top and bottom edges (OPEN). Start
 * puts both bars at the centre with OPEN already set, so the scene opens on load. do_transition
 * switches the target, and FixedUpdate eases toward it until the next switch.
 */
using UnityEngine.UI;
using UnityEngine;

public class transition_ctr : MonoBehaviour {
    public static transition_ctr transitionCtr;

    public RectTransform canv;
    public GameObject transition_bar_upper;
    public GameObject transition_bar_lower;

    Vector3 H;
    Vector3 B;

    public enum transition {
        none,
        CLOSE,
        OPEN
    }
    transition curr_transition_type = transition.OPEN;
    void Start () {
        transitionCtr = this;
        
        // The canvas origin is its centre, so H and B are the top and bottom edges.
        H = new Vector3(canv.rect.width*0f, canv.rect.height*0.5f, 0);
        B = new Vector3(canv.rect.width*0f, canv.rect.height*-0.5f, 0);

        transition_bar_upper.transform.localPosition = Vector2.zero;
        transition_bar_lower.transform.localPosition = Vector2.zero;
    }

    public void do_transition(transition TYPE) {
        curr_transition_type = TYPE;
    }
    void FixedUpdate () {
		switch (curr_transition_type) {
            case transition.none:
            break;
            case transition.CLOSE:
                // Each step covers fixedDeltaTime*8 of the remaining gap, which is 16% at a 0.02 s
                // step, so the bars close in on the target without landing exactly on it.
                transition_bar_upper.transform.localPosition = Vector3.Lerp(transition_bar_upper.transform.localPosition,Vector3.zero,Time.fixedDeltaTime*8);
                transition_bar_lower.transform.localPosition = Vector3.Lerp(transition_bar_lower.transform.localPosition,Vector3.zero,Time.fixedDeltaTime*8);
            break;
            case transition.OPEN:
                transition_bar_upper.transform.localPosition = Vector3.Lerp(transition_bar_upper.transform.localPosition,H,Time.fixedDeltaTime*8);
                transition_bar_lower.transform.localPosition = Vector3.Lerp(transition_bar_lower.transform.localPosition,B,Time.fixedDeltaTime*8);
            break;
        }
	}
}
