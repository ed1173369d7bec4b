/*
 * Runs the level's scrolling scenery, the colour theme, the joystick tutorial and the closing boss
 * wave. Start picks the theme from LEVEL % 4, fills segment 1, and shows the tutorial while PAUSED
 * is set. In each fixed step, a FLOOR segment that falls far behind the ship is moved ahead,
 * emptied and refilled. Counting these recycles decides when inner scenery stops and the bosses
 * appear. Boss ENEMY objects report their destruction back, and once none are left the level
 * completes after one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Scenic_controller : MonoBehaviour {
    public static bool PAUSED = false;

    // floating mobs
    public GameObject type_silver;
    public GameObject type_gold;
    public GameObject type_silver_space;
    public GameObject type_gold_space;
    public GameObject type_UFO;
    public GameObject type_UFO_flyby;

    // visual effects
    public GameObject HIT;
    public GameObject EXPLOSION;
    public GameObject HIT_bomb;

    // scenery
    public GameObject[] FLOOR;
    public GameObject[] FLOOR_planes;
    /// <summary>
    /// Holds one list per FLOOR segment with the scenery spawned on it, so that scenery can be
    /// destroyed when the segment is recycled.
    /// </summary>
    List<GameObject>[] floor_parts;

    // reference
    public GameObject ship;

    // tutorial
    public GameObject tutorial;
    Vector2 tutorial_joystick_rest_position;
    public Transform[] tutorial_joystick_positions;
    public Image tutorial_joystick_img;
    Vector2 joystick_target_location;
    int joystick_iterator = -1;
    Coroutine joystick_routine;

    // level end
    List<GameObject> boss_mobs;
    int total_segs = 0;

    enum scenic_location {
        inner,
        left,
        right
    }
    // prefabs
    public GameObject[] prefab_city_inner;
    public GameObject[] prefab_city_both;
    public GameObject backdrop;
    public GameObject snow;

    // color material options
    public Material[] floor_textures;
    public Color[] fog_color;
    public Material[] backdrop_textures;

    public List<GameObject> active_enemies = new List<GameObject>();

    public bool allow_coins = true;

    public static Scenic_controller scenicCtr = null;
	void Start () {
        scenicCtr = this;

        floor_parts = new List<GameObject>[FLOOR.Length];
        for (int i=0;i<FLOOR.Length;i++) {
            floor_parts[i] = new List<GameObject>();
        }
        SET_LEVEL();
        // Only segment 1 gets scenery here; the other segments are filled when they are first
        // recycled.
        populate_floor(1, true);

        if (PAUSED) {
            show_tutorial();
        }
	}
    void show_tutorial() {
        Ship_Controller.FLY_SPEED = 0;
        tutorial.SetActive(true);
        joystick_routine = StartCoroutine(tutorial_shift_joystick());
    }
    IEnumerator tutorial_shift_joystick() {
        tutorial_joystick_rest_position = tutorial_joystick_img.transform.localPosition;
        while (true) {
            joystick_iterator++;
            // The index wraps after four, so tutorial_joystick_positions needs at least four
            // entries. The stick alternates 0.4 s at a position with 0.4 s at rest, and
            // FixedUpdate eases the image there.
            if (joystick_iterator == 4) {joystick_iterator = 0;}
            joystick_target_location = tutorial_joystick_positions[joystick_iterator].localPosition;
            yield return new WaitForSeconds(0.4f);
            joystick_target_location = tutorial_joystick_rest_position;
            yield return new WaitForSeconds(0.4f);
        }
    }
    public void tutorial_ok_pressed() {
        PAUSED = false;
        tutorial.SetActive(false);
        canvas_repositioner_b.canv_repo.show_mission_start();
        PlayerPrefs.SetInt("THUMBSTICK_tutorial",1);
        SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.generic_click,0.5f);
        if (joystick_routine != null) {
            StopCoroutine(joystick_routine);
            joystick_routine = null;
        }
    }

    void spawn_boss() {
        allow_coins = false;
        boss_mobs = new List<GameObject>();
        int max = 22;
        // The boss count grows with LEVEL / HARDEST_LEVEL, and the float casts avoid integer
        // division. At half the hardest level this gives 2 + 11 = 13 flybys, capped at 2 + 22 =
        // 24.
        int bosses = 2+ (int)Mathf.Clamp(((float)Game_Data.LEVEL/(float)Game_Data.HARDEST_LEVEL) * max, 0, max);
        for (int i=0;i<bosses;i++) {
            GameObject G = Instantiate(type_UFO_flyby);
            float buff = 2;
            float x = Random.Range(-Ship_Controller.shipCtr.ship_max_position.x+buff, Ship_Controller.shipCtr.ship_max_position.x-buff);
            // Each boss is placed 2 units inside the ship's x limits, between y -3 and max y - 2,
            // at the ship's current depth.
            float y = Random.Range(-5+buff, Ship_Controller.shipCtr.ship_max_position.y-buff );
            G.transform.position = new Vector3(x,y,Ship_Controller.ship.transform.position.z);
            boss_mobs.Add(G);
        }
    }

    public void boss_mob_killed(GameObject G) {
        boss_mobs.Remove(G);
        // The level ends only when the last listed boss is gone; delay_level_end then waits 1 s
        // before calling Level_Complete.
        if (boss_mobs.Count == 0) {
            StartCoroutine(delay_level_end());
        }
    }

    IEnumerator delay_level_end() {
        yield return new WaitForSeconds(1.0f);
        canvas_repositioner_b.canv_repo.Level_Complete();
    }

	void FixedUpdate () {
        if (PAUSED) {
            tutorial_joystick_img.transform.localPosition = Vector3.Lerp(tutorial_joystick_img.transform.localPosition, joystick_target_location, Time.fixedDeltaTime * 9);
        }

		for (int k=0;k<FLOOR.Length;k++) {
            
            // A segment more than 80 units behind the ship jumps 300 units ahead (150 * 2), and
            // its old scenery is then replaced.
            if (FLOOR[k].transform.position.z - ship.transform.position.z < -80f) {
                FLOOR[k].transform.position += Vector3.forward*150*2;
                depopulate_floor(k);

                total_segs++;
                // The boss threshold is 11 plus 0.65 per level, truncated and capped at 8 extra:
                // LEVEL 4 gives 11 + 2 = 13, and LEVEL 20 gives 19. Inner scenery is placed only
                // below this count, and the bosses spawn on the recycle that reaches it.
                int BIG = 11 + (int) Mathf.Clamp(((float)Game_Data.LEVEL*0.65f), 0,8);

                populate_floor(k, (total_segs < BIG) );

                if (total_segs == BIG) {
                    spawn_boss();
                }
            }
        }
	}

    void depopulate_floor(int ind) {
        for (int t=0;t<floor_parts[ind].Count;t++) {
            // Entries may already be destroyed, for example a killed ENEMY, and Unity reports
            // those as null, so they are skipped.
            if (floor_parts[ind][t] != null) {
                Destroy(floor_parts[ind][t]);
            }
        }
        floor_parts[ind].Clear();
    }

    public void SET_LEVEL() {
        // A LEVEL of -1 is treated as 0 and written back to Game_Data.
        if (Game_Data.LEVEL == -1) {
            Game_Data.LEVEL ++;
        }
        // 0 - BAY
        // 1 - SPACE
        // 2 - SNOW
        // 3 - CITY
        int level = Game_Data.LEVEL % 4;

        for (int i=0;i<FLOOR_planes.Length;i++) {
            FLOOR_planes[i].GetComponent<Renderer>().material = floor_textures[level];
        }
        RenderSettings.fogColor = fog_color[level];

        backdrop.GetComponent<Renderer>().material = backdrop_textures[level];

        switch (level) {
			case 0 :
			break;
            case 1 :
                for (int i=0;i<FLOOR_planes.Length;i++) {
                    FLOOR_planes[i].GetComponent<Renderer>().enabled = false;
                }
            break;
            case 2 :
                snow.SetActive(true);
            break;
            case 3 :
            break;
        }
    }

    void populate_floor(int ind, bool include_inner) {
            bool SPACE = Game_Data.LEVEL % 4 == 1;
            if (include_inner) {
                // Two inner pieces are spaced evenly along the segment, and two pieces are added
                // on each side on every call.
                int max = 2;
                for (int i=0;i<max;i++) {
                    create_scenic(ind, scenic_location.inner, max, i);
                }
            }
            for (int i=0;i< (SPACE ? 2 : 2) ;i++) {
                create_scenic(ind, scenic_location.left);
            }
            for (int i=0;i< (SPACE? 2 : 2) ;i++) {
                create_scenic(ind, scenic_location.right);
            }


    }

    void create_scenic(int ind, scenic_location location, int max = 0, int ix = 0) {
        bool both;
        GameObject[] setO;
        int picker;
        if (location == scenic_location.inner) {
            both = false;
            setO = prefab_city_inner;
            // Each theme owns seven consecutive inner prefabs: LEVEL 5 gives t = 7 and picks 7 to
            // 13, because int Random.Range excludes its upper bound.
            int t = ((Game_Data.LEVEL % 4)*7);
            picker = Random.Range(t, t+7);
        } else {
            both = true;
            setO = prefab_city_both;
            int t = ((Game_Data.LEVEL % 4)*2);
            picker = Random.Range(t, t+2);
        }
        GameObject Go = Instantiate(setO[picker]) as GameObject;

        floor_parts[ind].Add(Go);
        Go.transform.parent = FLOOR[ind].transform;

        bool SPACE = Game_Data.LEVEL % 4 == 1;
        switch (location) {
            case scenic_location.inner :
                // With max 2, ix 0 and 1 give z = -75 + 50 = -25 and -75 + 100 = 25, which splits
                // the 150-unit span into thirds.
                Go.transform.localPosition = new Vector3(
                    Random.Range(-17,17),
                    SPACE ? Random.Range(6,12) : 0,
                    -75+((150f/(max+1))*(ix+1))
                    );
            break;
            case scenic_location.left :
                // Side pieces get a random depth between -75 and just under 75; in space they also
                // float 5 to 20 units up.
                Go.transform.localPosition = new Vector3(
                    Random.Range(SPACE ? -27 : -20,-40),
                    SPACE ? Random.Range(5,20) : 0,
                    Random.Range(-75,75)
                    );
            break;
            case scenic_location.right :
                Go.transform.localPosition = new Vector3(
                    Random.Range(SPACE ? 27 : 20,40),
                    SPACE ? Random.Range(5,20) : 0,
                    Random.Range(-75,75)
                    );
            break;
        }

        // Space pieces spin about z, side pieces take any yaw, and inner pieces turn at most 25
        // degrees either way.
        if (SPACE) {
            Go.transform.Rotate(Vector3.forward, (float)Random.Range(-360,360));
        } else if (both) {
            Go.transform.Rotate(Vector3.up, (float)Random.Range(-360,360));
        } else {
            Go.transform.Rotate(Vector3.up, (float)Random.Range(-25,25));
        }
    }
}
