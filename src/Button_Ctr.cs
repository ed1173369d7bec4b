/*
 * Drives the build screen's bottom buttons, the part window, the colour picker and the first-run
 * hint. A click moves the clicked sprite from the previously selected button to the new one.
 * Choosing an affordable part stores its type on BuildController.buildCtr and swaps the UI layer
 * for the placement layer. window_open is raised when either window opens and is lowered 0.1 s
 * after it closes. The hint pulses while either tutorial flag is set and changes from a build
 * prompt to a rotate prompt after the first block.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Button_Ctr : MonoBehaviour {
    public static Button_Ctr buttonCtr;

    // Button 0 builds, button 1 opens the part window, button 2 deletes.
    public enum game_button { NONE = 0, DELETE = 2 }

	public Sprite spr_buttonClicked;
	public Sprite scr_buttonOff;
    public GameObject[] buttons;
    public GameObject colorPicker;
    public GameObject miscWindow;
    public int buttonSelected;

    public GameObject UI_layer;
    public GameObject PLACE_layer;

    public Image PLACE_ico;

    public Color col_button_unavailable;
    public Color col_cost_unavailable;
    public Color col_cost_available;

    public bool window_open;

    public bool showing_tutorial;
    public bool showing_tutorial_b;

    public CanvasGroup tap_to_build;
    /// <summary>
    /// This is the hint's target alpha: flash_value flips it between 1 and 0.5 every 0.3 s, and
    /// FixedUpdate eases the CanvasGroup toward it.
    /// </summary>
    float tap_to_build_alpha = 1;

    // Use this for initialization
    void Start () {
        buttonCtr = this;

        StartCoroutine(flash_value());

        // The key is written at once, so the build hint appears on the first run only, even if
        // that run never builds a block.
        if (PlayerPrefs.GetInt("TUT_VIEWED") != 1) {
            showing_tutorial = true;
            tap_to_build.gameObject.SetActive(true);
            PlayerPrefs.SetInt("TUT_VIEWED", 1);
        }
    }
    
    public void buttonClicked(int index) {
        // Index 1 only opens the part window and leaves the selection unchanged;
        // selected_misc_button moves the selection to button 1 once a part is chosen.
        if (index == 1) {
            open_misc_window(); return;
        }
        buttons[buttonSelected].GetComponent<Image>().sprite = scr_buttonOff;
        buttonSelected = index;
        buttons[buttonSelected].GetComponent<Image>().sprite = spr_buttonClicked;
    }
    public void selected_misc_button(int type) {
        // A part costing more than MONEY is ignored, and a cost equal to MONEY is accepted.
        if (BuildController.get_part_cost((BuildController.part_type)type) > Game_Data.MONEY) {return;}
        buttons[buttonSelected].GetComponent<Image>().sprite = scr_buttonOff;
        buttonSelected = 1;
        buttons[1].GetComponent<Image>().sprite = spr_buttonClicked;

        BuildController.buildCtr.place_special = type;

        UI_layer.SetActive(false);
        PLACE_layer.SetActive(true);

        PLACE_ico.sprite = BuildController.buildCtr.part_SPRITES[type];
        close_misc_window();
    }

    public void open_misc_window() {
        window_open = true;
        miscWindow.SetActive(true);

        SoundManagerB.soundManager.source.PlayOneShot(SoundManagerB.soundManager.generic_click);

        // The loop indexes part_types, part_icons and part_costs by the part_buttons position, so
        // all four must be at least that long.
        for (int i=0;i<BuildController.buildCtr.part_buttons.Length;i++)
        {
            if (BuildController.get_part_cost(BuildController.buildCtr.part_types[i]) > Game_Data.MONEY) {
                BuildController.buildCtr.part_buttons[i].color = col_button_unavailable;
                BuildController.buildCtr.part_icons[i].color = col_button_unavailable;
                BuildController.buildCtr.part_costs[i].color = col_cost_unavailable;
            } else {
                BuildController.buildCtr.part_buttons[i].color = Color.white;
                BuildController.buildCtr.part_icons[i].color = Color.white;
                BuildController.buildCtr.part_costs[i].color = col_cost_available;
            }
        }
    }
    public void close_misc_window() {
        // Through close_window, window_open stays true for 0.1 s after the window hides, so any
        // check in that span still sees it open.
        StartCoroutine(close_window());
        miscWindow.SetActive(false);
    }

    public void open_colorPicker() {
        window_open = true;
        colorPicker.SetActive(true);

        SoundManagerB.soundManager.source.PlayOneShot(SoundManagerB.soundManager.generic_click);
    }
    public void close_colorPicker() {
        StartCoroutine(close_window());
        colorPicker.SetActive(false);
    }

    public IEnumerator close_window() {
        yield return new WaitForSeconds(0.1f);
        window_open = false;
    }

    IEnumerator flash_value() {
        while (true) {
            yield return new WaitForSeconds(0.3f);
            tap_to_build_alpha = 1;
            yield return new WaitForSeconds(0.3f);
            tap_to_build_alpha = 0.5f;
        }
    }

    void FixedUpdate() {
        if (showing_tutorial || showing_tutorial_b) {
            // Each step closes fixedDeltaTime*3 of the gap, which is 6% at a 0.02 s step, so the
            // alpha drifts rather than snaps between 1 and 0.5.
            tap_to_build.alpha = Mathf.Lerp(tap_to_build.alpha, tap_to_build_alpha, Time.fixedDeltaTime*3);
        }

        // Once the view has been rotated more than 37, the rotate prompt is hidden for good.
        if (showing_tutorial_b && BuildController.buildCtr.tutorial_rotate_amount > 37f) {
            showing_tutorial_b = false;
            tap_to_build.gameObject.SetActive(false);
        }
    }
    public void first_block_built() {
        showing_tutorial = false;
        tap_to_build.gameObject.SetActive(false);

        StartCoroutine(wait_show_swipe_tutorial());
    }
    IEnumerator wait_show_swipe_tutorial() {
        yield return new WaitForSeconds(2.5f);

        // If 37 or more rotation happened during the 2.5 s wait, the rotate prompt is never shown.
        if (BuildController.buildCtr.tutorial_rotate_amount < 37f) {
            showing_tutorial_b = true;
            tap_to_build.transform.Find("Text").gameObject.GetComponent<Text>().text = "拖动以旋转视图";
            tap_to_build.gameObject.SetActive(true);
        }
    }
}
