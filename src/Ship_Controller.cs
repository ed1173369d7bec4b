/*
 * Flies the player ship steadily along +Z while steering input shifts and tilts it within bounds.
 * It also fires grouped projectiles, collects rings and tracks health, shields and score on the
 * UI. Start attaches the model from Game_Data, caches the health bar's starting geometry and
 * launches four endless coroutines. Update samples input and fires, storing axis and boost state
 * in fields that FixedUpdate reads to move the ship, clamp it, drive the follow camera and fade
 * the UI flashes. Every health change, heals included as negative amounts, goes through DAMAGE,
 * which redraws the bar and calls DIE once HEALTH drops below zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using UnityStandardAssets.CrossPlatformInput;

public class Ship_Controller : MonoBehaviour
{
	/// <summary>
	/// Static, so it is shared by every instance and Start does not reset it.
	/// </summary>
	public static int SCORE; //race
    public int stat_gold, stat_silver, stat_building, stat_enemy;
    public float stat_shots, stat_hits;

	private float maxHealth = 100;
	private float thruster_scale = 1;
	/// <summary>
	/// The rotate amounts are overwritten on every unpaused FixedUpdate (0.8 while boosting, 1.2
	/// otherwise), so these initial values only matter before the first physics step.
	/// </summary>
	private float
	rotateAmountH = 1.2F,
	rotateAmountV = 1.2F,
	moveSpeed = 0.2F,
	hSensitivity = 2.5F, vSensitivity = 2;
	public GameObject type_blasterBolt, type_heavyBolt, type_bomb;
	private float HEALTH;

	/// <summary>
	/// HP_low_cycle toggles the target between 0 and 1; FixedUpdate eases the actual alpha toward
	/// it only while HEALTH is under 30.
	/// </summary>
	private float HP_low_flash_target_alpha = 0; //flash red when low
	private float HP_low_flash_actual_alpha = 0;
	public CanvasGroup HP_low_flash;

	/// <summary>
	/// Added to z on every physics step, even when paused or dead. FixedUpdate sets it to 0.77 or
	/// 0.48 and DIE sets it to 0.
	/// </summary>
	public static float FLY_SPEED = 0.32F;

	/// <summary>
	/// Start assigns these, so with several ships the last one to start is the one other scripts
	/// reach.
	/// </summary>
	public static Ship_Controller shipCtr; //script
	public static GameObject ship; //model
	private void Start(){
		shipCtr = this;
		ship = this.gameObject;
        // Shields begin full at num_shield; repair_shield refills toward that same cap.
        shield_points = Game_Data.num_shield;
		if (Game_Data.MODEL != null){
			Game_Data.MODEL.SetActive(true);
			Game_Data.MODEL.transform.parent = this.transform;
			Game_Data.MODEL.transform.localPosition = new Vector3(0.5F,-2,0.5F);
			Game_Data.MODEL.transform.localRotation = Quaternion.Euler(0,180,0);
			for (int g=0; g<Game_Data.vis_iterable.Count; g++){
				// Box colliders on each vis_iterable entry are switched off while the model rides
				// along as a child.
				Game_Data.vis_iterable[g].GetComponent<BoxCollider>().enabled = false;
			}
		}

		// SHAKE jitters cam_shake around cam_rest, and FixedUpdate eases the camera's local
		// position toward cam_shake.
		cam_shake = cam_rest = new Vector3(0,1.8F,0);
		desired_cam_rotation = Quaternion.identity;
		HEALTH = maxHealth;
		// The full-size bar geometry is cached here because DAMAGE rescales from it. The
		// coroutines that call DAMAGE are started only after this.
		HP_initial_width = HP_bar.rectTransform.rect.width;
		HP_initial_height = HP_bar.rectTransform.rect.height;
		HP_initial_X = HP_bar.transform.localPosition.x;

		StartCoroutine(check_near_ground());
		StartCoroutine(HP_low_cycle());
		StartCoroutine(regen_HP());
		StartCoroutine(repair_shield());

		// The opening display shows only MONEY; get_points later shows SCORE plus MONEY.
		score_text.text = "$"+Game_Data.MONEY;
	}

    /// <summary>
    /// Written each frame in Update and read in FixedUpdate, because input is sampled per frame and
    /// physics can tick at a different rate.
    /// </summary>
    float in_H, in_V; bool do_boost; int boost_amount;
	void Update(){
		if (!DEAD){
			in_H = BuildController._EXD_ == BuildController.export_device.TEST_PC ? Input.GetAxis("Horizontal") : CrossPlatformInputManager.GetAxis("Horizontal");
			in_V = BuildController._EXD_ == BuildController.export_device.TEST_PC ? Input.GetAxis("Vertical") : CrossPlatformInputManager.GetAxis("Vertical");
			do_boost = BuildController._EXD_ == BuildController.export_device.TEST_PC ? Input.GetKey(KeyCode.O) : CrossPlatformInputManager.GetButton("Boost");
	        bool shoot_check = BuildController._EXD_ == BuildController.export_device.TEST_PC ? Input.GetKeyDown(KeyCode.L) : CrossPlatformInputManager.GetButtonDown("Fire");
	        bool shoot_bomb = BuildController._EXD_ == BuildController.export_device.TEST_PC ? Input.GetKeyDown(KeyCode.P) : CrossPlatformInputManager.GetButtonDown("Bomb");
	        // When fire and bomb are pressed in the same frame, the bomb branch wins. If the bomb
	        // is cooling down, ok_to_shoot blocks the regular shot as well.
	        if (shoot_check || shoot_bomb){
				bool ok_to_shoot = true;
				if (shoot_bomb && !can_shoot_bomb){ ok_to_shoot = false; }

	        	if (ok_to_shoot){
		        	// All bolts are parented to this empty object, which gets the Rigidbody, so
		        	// the whole volley moves as one body at 300 units/s along the ship's forward
		        	// direction.
		        	GameObject par = new GameObject();
		        	par.transform.position = transform.position;
					par.transform.rotation = transform.rotation;
					if (shoot_bomb){
				        for (int g=0; g<Game_Data.blasters_bomb.Count; g++){
				            shoot_projectile(Game_Data.blasters_bomb[g], type_bomb, par);
				        }
						par.AddComponent<bomb>();
						StartCoroutine(bomb_cooldown());
						SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.shootBomb, 0.2F);
					}else{
				        for (int g=0; g<Game_Data.blasters.Count; g++){
				            shoot_projectile(Game_Data.blasters[g], type_blasterBolt, par);
				        }
				        for (int g=0; g<Game_Data.blasters_hvy.Count; g++){
				            shoot_projectile(Game_Data.blasters_hvy[g], type_heavyBolt, par);
				        }
						par.AddComponent<Bullet>();

						SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.shoot, 0.2F);
					}

		        	Rigidbody rb = par.AddComponent<Rigidbody>();
		        	rb.useGravity = false;
		        	rb.velocity = transform.forward * 300;
		        	par.AddComponent<autoDestroy>();
		            // This counts volleys, not individual bolts.
		            stat_shots++;
		    	}
		    }
   		}
	}

	bool can_shoot_bomb = true;
    /// <summary>
    /// Bombs are blocked for 5 seconds with the button greyed out, then bombColor is restored.
    /// </summary>
    IEnumerator bomb_cooldown(){
    	canvas_repositioner_b.canv_repo.bombButton.color = new Color(0.5F,0.5F,0.5F,0.5F);
        can_shoot_bomb = false;
        yield return new WaitForSeconds(5);
        can_shoot_bomb = true;
    	canvas_repositioner_b.canv_repo.bombButton.color = canvas_repositioner_b.canv_repo.bombColor;
    }
    /// <summary>
    /// The bolt spawns 2 units ahead of the blaster and takes the ship's rotation. Stop before Play
    /// makes the blaster animation restart even if it is mid-play. Parenting comes after
    /// positioning, so the world pose is kept.
    /// </summary>
    void shoot_projectile(GameObject blaster, GameObject type, GameObject par){
        GameObject bolt = Instantiate(type) as GameObject;
        bolt.transform.position = blaster.transform.position + transform.forward*2;
        bolt.transform.rotation = transform.rotation;
        blaster.GetComponent<Animation>().Stop();
        blaster.GetComponent<Animation>().Play();
        bolt.transform.parent = par.transform;
    }

	IEnumerator HP_low_cycle(){
		while (1==1){
			yield return new WaitForSeconds(0.4F);
			HP_low_flash_target_alpha = 1;
			yield return new WaitForSeconds(0.4F);
			HP_low_flash_target_alpha = 0;
		}
	}

	/// <summary>
	/// Heals run through DAMAGE with a negative amount, which skips shields, invulnerability and
	/// difficulty scaling. For example, num_HP_gen 2 heals 3 every 2 seconds.
	/// </summary>
	IEnumerator regen_HP(){
		while (1==1){
			yield return new WaitForSeconds(2);
			if (Game_Data.num_HP_gen != 0){
				int heal_amount = 1+Game_Data.num_HP_gen;
				DAMAGE(-heal_amount);
			}
		}
	}

	/// <summary>
	/// Every 14 seconds one shield point returns, but never above num_shield.
	/// </summary>
	IEnumerator repair_shield(){
		while (1==1){
			yield return new WaitForSeconds(14F);
			if (Game_Data.num_shield != 0 && shield_points != Game_Data.num_shield){
                shield_points ++;
			}
		}
	}

	private float MOBILE_move_scale = 0.52F;
	private float follow_dist = 10.1F;
	bool boost_particles_on;
	void FixedUpdate(){
		if (!Scenic_controller.PAUSED && !DEAD){
		    // Full right input (in_H 1) gives H 2.5. The ship then moves 2.5*0.2*0.52 = 0.26 in x
		    // and yaws 2.5*1.2*0.52 = 1.56 degrees per step, or 1.04 degrees while boosting.
		    float H = hSensitivity * in_H; float V = vSensitivity * in_V;
		    transform.position += new Vector3(H,V,0)*moveSpeed*MOBILE_move_scale;
		    transform.Rotate(-V*rotateAmountV*MOBILE_move_scale,H*rotateAmountH*MOBILE_move_scale,0);
		    if (do_boost){
				FLY_SPEED = 0.77F;
		        rotateAmountH = rotateAmountV = 0.8F; thruster_scale = 1;
                // The first boosted step starts the particles and resets the counter to 0, so the
                // sound plays once, on the third consecutive boosted step.
                boost_amount ++;
                if (boost_amount == 2){
					SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.player_boost, 0.2F);
                }
		        if (!boost_particles_on){
		        	for (int g=0; g<Game_Data.thrusters_particles.Count; g++){
		        		Game_Data.thrusters_particles[g].Play();
		        	}
		        	boost_particles_on = true;
                    boost_amount = 0;
		        }
		    }else{
				FLY_SPEED = 0.48F;
		        rotateAmountH = rotateAmountV = 1.2F; thruster_scale = 0;
		        if (boost_particles_on){
					for (int g=0; g<Game_Data.thrusters_particles.Count; g++){
						Game_Data.thrusters_particles[g].Stop();
					}
					boost_particles_on = false;
				}
		    }
		}

        if (Game_Data.the_shield != null){
            // Zero points shrink the shield to nothing. n points target 3.5*(1+min(0.2n, 0.7)),
            // e.g. 2 points give 4.9 and 4 or more cap at 5.95.
            Game_Data.the_shield.transform.localScale = Vector3.Lerp(Game_Data.the_shield.transform.localScale, Vector3.one*3.5F*((shield_points == 0 ? 0 : 1) + Mathf.Clamp(shield_points*0.2F, 0, 0.7F)), Time.fixedDeltaTime*4F);
        }

		// ship_max_position bounds x and y symmetrically around the origin. This clamp runs even
		// while paused or dead.
		float X = Mathf.Clamp(transform.position.x, -ship_max_position.x, ship_max_position.x);
		float Y = Mathf.Clamp(transform.position.y, -ship_max_position.y, ship_max_position.y);
		float Z = transform.position.z + FLY_SPEED;
		transform.position = new Vector3(X,Y,Z);
		// Steering moves the ship in world space, so the tilt only leans it and eases back to
		// level. Projectiles still follow the tilt through transform.forward.
		transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, Time.fixedDeltaTime*3.2F);

		// The camera snaps to follow_dist behind in z, then lags toward the ship only in x and y.
		camera_par.transform.position = new Vector3(camera_par.transform.position.x, camera_par.transform.position.y, transform.position.z - follow_dist);
		camera_par.transform.position = Vector3.Lerp(camera_par.transform.position, new Vector3(X,Y,transform.position.z - follow_dist), Time.fixedDeltaTime*7.2F);

		Camera.main.transform.localPosition = Vector3.Lerp(Camera.main.transform.localPosition, cam_shake, Time.fixedDeltaTime*10);
		Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, desired_cam_rotation, Time.fixedDeltaTime*12);

		// Each flash fades by 0.1 per step but displays at most 0.9. A hit starting at 1.8
		// therefore stays at full strength for about 9 steps.
		if (hit_flash_alpha > 0){ hit_flash_alpha -= 0.1F; } hit_flash.alpha = Mathf.Clamp(hit_flash_alpha, 0, 0.9F);
		if (point_gain_alpha > 0){ point_gain_alpha -= 0.05F; } point_gain_flash.alpha = Mathf.Clamp(point_gain_alpha, 0, 1F);


		for (int g=0; g<Game_Data.thrusters_quads.Count; g++){
			// thruster_scale 1 (boosting) targets 2.3 and 0 targets 1.6.
			float scale = Mathf.Lerp(1.6F, 2.3F, thruster_scale);
			Game_Data.thrusters_quads[g].transform.localScale = Vector3.Lerp(Game_Data.thrusters_quads[g].transform.localScale, scale * Vector3.one, Time.fixedDeltaTime*9);
		}

		if (HEALTH < 30){
			HP_low_flash_actual_alpha = Mathf.Lerp(HP_low_flash_actual_alpha, HP_low_flash_target_alpha, Time.fixedDeltaTime*6);
		}else{
			HP_low_flash_actual_alpha = 0;
		}
		HP_low_flash.alpha = Mathf.Clamp(HP_low_flash_actual_alpha, 0, 0.6F);
	}

	public void get_points(int amount){ //POINT SYSTEM
		// Points are scaled by 1.4 and truncated, so a silver ring's 3 becomes 4 and a gold ring's
		// 10 becomes 14.
		amount = (int)(amount * 1.4F);

        point_gain_alpha = 1.5F;
		SCORE += amount;
		score_text.text = "$" + (SCORE + Game_Data.MONEY);

		Game_Data.HIGHSCORE_TRACK_POINTS += amount;

		//point flash
        GameObject point_gain = Instantiate(prefab_point_gain) as GameObject;
		point_gain.transform.parent = CANVAS.transform;
		point_gain.transform.localScale = Vector3.one;
		point_gain.transform.localRotation = Quaternion.identity;
        // The "+amount" popup is placed 32 units below the score text.
        point_gain.transform.position = score_text.transform.position + Vector3.down*32;
        point_gain.GetComponent<Text>().text = "+"+amount;
	}

	void OnTriggerEnter(Collider c){
		// HEALTH pickups are attached and animated but give no heal or points here. Any other
		// trigger not matched below costs 21.
		if (c.tag == "RING" || c.tag == "gRing" || c.tag == "HEALTH"){
			// The pickup is moved onto the ship's origin so its animation plays there.
			c.transform.parent = transform;
			c.transform.localPosition = Vector3.zero;
			c.GetComponent<Animation>().Play();
			GetComponent<ParticleSystem>().Emit(7);

			SoundManager.soundManager.coin_sfx();

			if (c.tag == "RING"){
                get_points(3);
				stat_silver++;
			}else if (c.tag == "gRing"){
                get_points(10);
				stat_gold++;
			}
		}else if (c.tag == "bad_hit"){
			// The bad_hit object is destroyed so it cannot hit twice.
			Destroy(c.gameObject);
			DAMAGE(5);
		}else{
			DAMAGE(21);
		}
	}

    bool damage_disabled = false;
    /// <summary>
    /// After an unshielded hit, further damage is ignored for 1 second.
    /// </summary>
    IEnumerator reenable_damage(){
        yield return new WaitForSeconds(1.0F);
        damage_disabled = false;
    }

	int shield_points;
    public Quaternion desired_cam_rotation;
	/// <summary>
	/// A shield point absorbs one whole positive hit of any size without starting the
	/// invulnerability window. Difficulty scaling then raises damage, e.g. level 5 of 10 gives
	/// 1+0.75 = 1.75. Level 0 halves it, so a 21-point crash costs 10.5.
	/// </summary>
	void DAMAGE(int amount){
		if (DEAD){ return; }

		float scale = 1F;
		if (amount > 0){
            if (shield_points != 0){
                shield_points --;
				hit_flash_alpha = 1.3F;
				hit_splash.color = Color.blue;
				SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.shield_bonker, 0.5F);
				// The shaking flag keeps overlapping SHAKE coroutines from fighting over
				// cam_shake.
				if (!shaking){ StartCoroutine(SHAKE(0.5F)); }
                return;
            }else{
                if (damage_disabled){ return; }
                damage_disabled = true;
                StartCoroutine(reenable_damage());
            }

			SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.player_hit, 0.2F);
			hit_flash_alpha = 1.8F;
			hit_splash.color = Color.red;
			if (!shaking){ StartCoroutine(SHAKE(1.0F)); }

			scale = 1 + Mathf.Clamp( ((float)Game_Data.LEVEL) / ((float)Game_Data.HARDEST_LEVEL) * 1.5F ,0,1.5F);
			if (Game_Data.LEVEL == 0){ scale = 0.5F; } //tutorial
		}

		HEALTH -= amount*scale;
		// The floor of -1 lets HEALTH drop below 0 so DIE fires; heals stop at maxHealth.
		HEALTH = Mathf.Clamp(HEALTH, -1, maxHealth);

		// The bar shrinks by its lost width and shifts left by half of it, keeping one edge fixed.
		// For example, width 200 at HEALTH 50 becomes 100 wide and moves 50 left.
		float ratio = HEALTH/maxHealth;
		float new_w = ratio * HP_initial_width;
		float new_x = HP_initial_X - (HP_initial_width-new_w)/2F;
		HP_bar.transform.localPosition = new Vector2(new_x, HP_bar.transform.localPosition.y);
		HP_bar.rectTransform.sizeDelta = new Vector2(new_w, HP_initial_height);

		// Above 50% the bar uses HP_full, above 15% HP_med, otherwise HP_low.
		if (ratio > 0.5F ){
			HP_bar.color = HP_full;
		}else if (ratio > 0.15F ){
			HP_bar.color = HP_med;
		}else{
			HP_bar.color = HP_low;
		}

		if (HEALTH<0){ DIE(); }
	}

    float HP_initial_height, HP_initial_width, HP_initial_X;
    public UnityEngine.UI.Image HP_bar;
    public Vector3 ship_max_position;
    public Color HP_full, HP_med, HP_low;
    public GameObject camera_par;
    public CanvasGroup hit_flash;
    public UnityEngine.UI.Image hit_splash;
    float hit_flash_alpha;
    public UnityEngine.UI.Text score_text;
    public CanvasGroup point_gain_flash;
    float point_gain_alpha;
    public GameObject prefab_point_gain;
    public Canvas CANVAS;
    public bool DEAD;

    bool shaking = false;
    public Vector3 cam_rest;
    public Vector3 cam_shake;

    void DIE(){
        // Death is ignored once the level is complete. Setting DEAD stops input and steering, and
        // zeroing FLY_SPEED halts the z drift that FixedUpdate keeps applying.
        if (canvas_repositioner_b.canv_repo.COMPLETE){ return; }
        if (DEAD){ return; }
        DEAD = true;
        GameObject ex = Instantiate(Scenic_controller.scenicCtr.EXPLOSION) as GameObject;
        ex.transform.position = transform.position;
        if (Game_Data.MODEL != null){
            Game_Data.MODEL.SetActive(false);
            Game_Data.MODEL.transform.parent = null;
        }
        FLY_SPEED = 0;
        canvas_repositioner_b.canv_repo.on_death();
    }

    /// <summary>
    /// Eleven random offsets 0.03 seconds apart give about 0.33 seconds of shake, with radius 0.5
    /// for shield hits and 1.0 for hull hits.
    /// </summary>
    IEnumerator SHAKE(float scale){
        shaking = true;
        for (int r=0; r<11; r++){
            cam_shake = cam_rest + Random.insideUnitSphere*scale;
            yield return new WaitForSeconds(0.03F);
        }
        cam_shake = cam_rest;
        shaking = false;
    }

    /// <summary>
    /// Every 0.25 seconds, except on levels where LEVEL % 4 is 1, a ship below -8.7 is lifted to
    /// -7.5 and takes 15 scaled damage.
    /// </summary>
    IEnumerator check_near_ground(){
        while (1==1){
            yield return new WaitForSeconds(0.25F);
                if (Game_Data.LEVEL % 4 != 1){
                    if (transform.position.y < -8.7F){
                        transform.position = new Vector3(transform.position.x, -7.5F, transform.position.z);
                        DAMAGE(15);
                    }
                }
        }
    }
}
