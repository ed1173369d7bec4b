/*
 * Drives the in-game HUD and the mission-end, death and game-over screens, and exposes itself
 * through the static canv_repo. The coroutines only set bool flags and text; FixedUpdate reads
 * those flags each physics step and eases alphas, positions and scales toward their targets. The
 * button handlers clear the score, unparent the built model and change scene behind a closing
 * transition, with guard bools so that repeated presses are ignored.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityStandardAssets.CrossPlatformInput;
public class canvas_repositioner_b : MonoBehaviour {
	/// <summary>
	/// Assigned in Start, so it stays null until this object has started; the turret checks for
	/// that.
	/// </summary>
	public static canvas_repositioner_b canv_repo;

	public RectTransform canv;
	public GameObject mission_bar;
	public GameObject healthbar;
	public GameObject NEXT_MISSION;
	public GameObject restart_button;
	public GameObject shootButton;
	public GameObject joystick;
	public GameObject tutorial_ok;
	public CanvasGroup UI_;

	public CanvasGroup SPLASH_;
	public UnityEngine.UI.Text mission_text;

	public UnityEngine.UI.Text gameover_highscore;

	//bomb
	public Color bombColor;
	public Image bombButton;
	/// <summary>
	/// Local position that scores_parent slides to once the end stats appear; it is computed in
	/// Set_Resolution.
	/// </summary>
	Vector3 W;

	public Joystick mobileJoystick;

	/// <summary>
	/// Set once by Level_Complete; it blocks a repeat completion and makes turrets drop their
	/// targets.
	/// </summary>
	public bool COMPLETE;

	public Color on_highscore;
	public GameObject NEW_HIGHSCORE;
	public GameObject earnings_halo;
	public GameObject highscore_halo;
	public GameObject scores_parent;
	public GameObject review_parent;
	public GameObject death_splash_par;

	//TEXT
	public UnityEngine.UI.Text text_score;
	public UnityEngine.UI.Text text_highscore;
	public UnityEngine.UI.Text text_mission_n;

	public UnityEngine.UI.Text stats,stats2;

	public CanvasGroup text_splash;
	public CanvasGroup the_rest;
	public CanvasGroup DEATH;
	public CanvasGroup LIVES;
	public CanvasGroup black;

	public CanvasGroup gameover;
	
	//BUTTONS
	public Button button_next;
	public Button button_restart;
	public Button button_skip;
	
	
	//BUSINESS
	bool lerp_score_to_left = false;
	bool show_earnings = false;
	
	bool show_UI_buttons = false;
	bool expand_mission_display = false;
	
	bool show_death_screen=false;
	bool show_lives=false;
	bool show_black=false;
	bool show_gameover=false;
	
	bool pressed_skip;
	bool pressed;
	
	public UnityEngine.UI.Text text_lives;
	public Outline text_lives_o;
	// Use this for initialization
	void Start () {
		canv_repo=this;
		if(!Scenic_controller.PAUSED)show_mission_start();

		Set_Resolution();
	}
	public void show_mission_start(){
		StartCoroutine(mission_start_display());
	}
	
	/// <summary>
	/// Places HUD elements at fractions of the canvas size. Example: on an 800x600 canvas the shoot
	/// button goes to local (400,-300) and the mission bar to (0,180).
	/// </summary>
	void Set_Resolution(){
		
		// The bomb button is shown only when the built ship has at least one bomb blaster.
		if(Game_Data.blasters_bomb.Count!=0){
			bombButton.gameObject.SetActive(true);
		}
		bombColor=bombButton.color;
		mission_bar.transform.localPosition=new Vector3(canv.rect.width*0,canv.rect.height*0.3f,0);
		healthbar.transform.localPosition=new Vector3(canv.rect.width*-0.5f,canv.rect.height*0.5f,0);
		
		Vector3 POS=new Vector3(canv.rect.width*0,canv.rect.height*-0.5f,0);
		
		NEXT_MISSION.transform.localPosition=POS;
		restart_button.transform.localPosition=POS;
		tutorial_ok.transform.localPosition=POS;
		review_parent.transform.localPosition=new Vector3(canv.rect.width*0.2f,canv.rect.height*0,0);

		shootButton.transform.localPosition=new Vector3(canv.rect.width*0.5f,canv.rect.height*-0.5f,0);
		joystick.transform.localPosition=new Vector3(canv.rect.width*-0.5f,canv.rect.height*-0.5f,0);
		// Re-captures the joystick's start position after the move, so drags are measured from the
		// new spot.
		mobileJoystick.m_StartPos=mobileJoystick.gameObject.transform.position;
		
		
		//bomb
		W=new Vector3(canv.rect.width*-0.2f,canv.rect.height*0,0);
	}
	
	/// <summary>
	/// Ignored if the ship is dead or the level is already complete. Otherwise the score is added
	/// to MONEY once before the end screen starts.
	/// </summary>
	public void Level_Complete(){
		
		if(Ship_Controller.shipCtr.DEAD){
			return;
		}
		if(COMPLETE)
			return;
		COMPLETE=true;
		Game_Data.MONEY+=Ship_Controller.SCORE;
		StartCoroutine(mission_end_display());
		
	}
	
	/// <summary>
	/// End sequence: a banner and camera swing, then the score counts up, a beaten per-mission best
	/// is saved, the stats appear and the next and skip buttons are enabled.
	/// </summary>
	IEnumerator mission_end_display(){
		SPLASH_.gameObject.SetActive(true);
		SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.game_win,0.5f);
		mission_text.text="<color=#ffff00>任务完成！</color>";
		mission_bar.SetActive(true);
		
		expand_mission_display=true;
		show_UI_buttons=false;
		
		//CAM SHAKEgo
		Ship_Controller.shipCtr.desired_cam_rotation=Quaternion.Euler (0, 235, 0);
		Ship_Controller.shipCtr.cam_shake=(Ship_Controller.shipCtr.cam_rest=new Vector3 (5.87f, -0.48f, 13.37f));
		
		yield return new WaitForSeconds(1.6f);
		expand_mission_display=false;
		text_mission_n.text="任务"+(Game_Data.LEVEL+1)+"得分:";
		// Best score for this mission, keyed by level index; it reads 0 when nothing is stored.
		int previousHighscore=PlayerPrefs.GetInt("mission"+Game_Data.LEVEL);
		text_highscore.text="$"+previousHighscore;
		yield return new WaitForSeconds(1);

		show_earnings=true;
		yield return new WaitForSeconds(1);
		
		Vector2 pos=text_score.transform.localPosition;
		// Count-up step per tick is score/200, clamped to 20–50. Example: a score of 3000 gives
		// 15, which is raised to 20, so about 150 ticks of 0.01 s.
		int RATE=Ship_Controller.SCORE/200;
		RATE=Mathf.Clamp(RATE,20,50);
		int display_score=0;
		while(true){
			// On the last step it snaps to the exact score, so an overshoot never shows, and it
			// restores the jittered text's position.
			if(display_score+RATE>Ship_Controller.SCORE){
				display_score=Ship_Controller.SCORE;
				text_score.text="+$"+display_score;
				text_score.transform.localPosition=pos;
				break;
			}else{
				display_score+=RATE;
			}
			text_score.text="+$"+display_score;
			text_score.transform.localPosition=pos+Random.insideUnitCircle*5;
			yield return new WaitForSeconds(0.01f);
		}


		text_splash.alpha=0.6f;
		earnings_halo.SetActive(true);
		
		yield return new WaitForSeconds(1.2f);
		
		// Only a strictly higher score replaces the stored best and earns the highlight and the
		// extra 1.5 s pause.
		if(Ship_Controller.SCORE>previousHighscore){
			text_splash.alpha=0.6f;
			text_splash.gameObject.transform.localPosition=text_highscore.transform.localPosition;
			text_highscore.text="$"+Ship_Controller.SCORE;
			text_highscore.color=on_highscore;
			highscore_halo.SetActive(true);
			
			PlayerPrefs.SetInt("mission"+Game_Data.LEVEL,Ship_Controller.SCORE);
			
			NEW_HIGHSCORE.SetActive(true);
			
			yield return new WaitForSeconds(1.5f);
		}
		
		lerp_score_to_left=true;
		
		string cB="<color=#ffffff>";
		string cE="</color>";
		
		// Accuracy stays 0 with no hits; otherwise it is hits/shots as a percentage plus 6, capped
		// at 100.
		int accuracy=0;
		if(Ship_Controller.shipCtr.stat_hits!=0){
			accuracy=(int)((Ship_Controller.shipCtr.stat_hits/Ship_Controller.shipCtr.stat_shots)*100)+6;
		}
		if(accuracy>100)
			accuracy=100;
		
		string zz=cB+"准确度:"+cE+accuracy+"%\n"+
			cB+"建筑物被摧毁:"+cE+Ship_Controller.shipCtr.stat_building+"\n"+
			cB+"敌人被摧毁:"+cE+Ship_Controller.shipCtr.stat_enemy+"\n"+
			cB+"银戒指:"+cE+Ship_Controller.shipCtr.stat_silver+"\n"+
			cB+"金戒指:"+cE+Ship_Controller.shipCtr.stat_gold+"\n";
		
		stats2.text=zz;
		stats.text=zz;
		
		
		button_next.interactable=true;
		button_skip.interactable=true;
		
	}
	/// <summary>
	/// Lerping by fixedDeltaTime*k covers a fixed fraction of the remaining gap each step. Example:
	/// with 0.02 s steps and k=7, that is about 14%, so values approach their targets smoothly.
	/// </summary>
	void FixedUpdate(){
		// The splash always fades toward 0; setting its alpha to 0.6 elsewhere makes it flash
		// again.
		text_splash.alpha=Mathf.Lerp(text_splash.alpha,0,Time.fixedDeltaTime*3);
		if(lerp_score_to_left){
			
			scores_parent.transform.localPosition=Vector3.Lerp(scores_parent.transform.localPosition,W,Time.fixedDeltaTime*7);
			the_rest.alpha=Mathf.Lerp(the_rest.alpha,1,Time.fixedDeltaTime*7);
		}
		
		if(show_death_screen)
			DEATH.alpha=Mathf.Lerp(DEATH.alpha,1,Time.fixedDeltaTime*3);
		else
			DEATH.alpha=Mathf.Lerp(DEATH.alpha,0,Time.fixedDeltaTime*6);
		
		if(show_lives)
			LIVES.alpha=Mathf.Lerp(LIVES.alpha,1,Time.fixedDeltaTime*3);
		else
			LIVES.alpha=Mathf.Lerp(LIVES.alpha,0,Time.fixedDeltaTime*6);
		if(show_earnings)
			SPLASH_.alpha=Mathf.Lerp(SPLASH_.alpha,1,Time.fixedDeltaTime*7);
		
		if(show_gameover)
			gameover.alpha=Mathf.Lerp(gameover.alpha,1,Time.fixedDeltaTime*7);
		
		if(show_black)
			black.alpha=Mathf.Lerp(black.alpha,1,Time.fixedDeltaTime*7);
		
		if(show_UI_buttons)
			UI_.alpha=Mathf.Lerp(UI_.alpha,1,Time.fixedDeltaTime*7);
		else
			UI_.alpha=Mathf.Lerp(UI_.alpha,0,Time.fixedDeltaTime*7);
		// A y scale of 0 collapses the mission bar, and a scale of 1 expands it.
		if(expand_mission_display)
			mission_bar.transform.localScale=Vector3.Lerp(mission_bar.transform.localScale,new Vector3(1,1,1),Time.fixedDeltaTime*7);
		else
			mission_bar.transform.localScale=Vector3.Lerp(mission_bar.transform.localScale,new Vector3(1,0,1),Time.fixedDeltaTime*7);
		
		
		
		
	}
	/// <summary>
	/// After 0.8 s it shows the mission title, holds the bar open for 2.1 s, fades in the controls
	/// and then deactivates the bar.
	/// </summary>
	IEnumerator mission_start_display(){
		yield return new WaitForSeconds(0.8f);
		
		SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.game_intro, 0.2f);
		
		// Names repeat every 4 levels, and from level index 4 onward a tier is appended. Example:
		// LEVEL 5 shows mission 6, name index 1, tier 2.
		mission_text.text="任务"+(Game_Data.LEVEL+1)+" - "+"<color=#00eeff>"+Game_Data.level_names[Game_Data.LEVEL%4]+"</color>";
		
		if(Mathf.Floor(Game_Data.LEVEL/4)!=0){
			mission_text.text+=" "+"<color=#ffff00>"+(Mathf.Floor(Game_Data.LEVEL/4)+1)+"</color>";
		}
		expand_mission_display=true;
		yield return new WaitForSeconds(2.1f);
		expand_mission_display=false;
		
		yield return new WaitForSeconds(0.3f);
		show_UI_buttons=true;
		
		yield return new WaitForSeconds(0.5f);
		mission_bar.SetActive(false);
		
	}
	
	public void SKIP_PRESSED(){
		if(pressed_skip)
			return;
		
		SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.generic_click, 1f);
		
		Game_Data.LEVEL++;
		pressed_skip=true;
		Ship_Controller.SCORE=0;
		
		if(Game_Data.MODEL!=null){
			Game_Data.MODEL.transform.parent=null;
		}
		StartCoroutine(transition_to_scene("PlayScene"));
	}
	/// <summary>
	/// Resets all run state in Game_Data to a new game: 2 lives, 2000 money, LEVEL -1 and empty
	/// part lists.
	/// </summary>
	public void RESTART_PRESSED(){
		
		Game_Data.init_parts_created=false;
		Game_Data.MODEL=null;
		Game_Data.LIVES=2;
		Game_Data.LEVEL=-1;
		Game_Data.MONEY=2000;
		Game_Data.vis_iterable=new System.Collections.Generic.List<GameObject>();
		Game_Data.blocks_iterable=new System.Collections.Generic.List<GameObject>();
		Game_Data.blasters=new System.Collections.Generic.List<GameObject>();
		Game_Data.blasters_hvy=new System.Collections.Generic.List<GameObject>();
		Game_Data.blasters_bomb=new System.Collections.Generic.List<GameObject>();
		Game_Data.thrusters_quads=new System.Collections.Generic.List<GameObject>();
		Game_Data.thrusters_particles=new System.Collections.Generic.List<ParticleSystem>();
		
		Game_Data.num_heavyblast=Game_Data.num_cannons=Game_Data.num_thrusters=0;
		Game_Data.num_HP_gen=Game_Data.num_shield=0;
		
		Game_Data.the_shield=null;
		Game_Data.HIGHSCORE_TRACK_POINTS=0;
		Game_Data.build_color=Game_Data.default_color;
		
		// Reuses the next-mission path, so its pressed guard also blocks a second restart.
		NEXT_MISSION_PRESSED();
	}
	public void NEXT_MISSION_PRESSED(){
		if(pressed)
			return;
		SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.generic_click, 1f);
		pressed=true;
		Ship_Controller.SCORE=0;
		
		if(Game_Data.MODEL!=null){
			Game_Data.MODEL.transform.parent=null;
		}
		StartCoroutine(transition_to_scene("BuildScene"));
	}
	
	/// <summary>
	/// The scene loads after a fixed 0.8 s wait, whether or not an ad was shown.
	/// </summary>
	IEnumerator transition_to_scene(string scene){
		transition_ctr.transitionCtr.do_transition(transition_ctr.transition.CLOSE);
		yield return new WaitForSeconds(0.8f);
		if(Advertisement.isReady())
			Advertisement.Show();
		yield return new WaitForSeconds(0.8f);
		Application.LoadLevel(scene);
	}
	
	public void on_death(){
		StartCoroutine(ON_DEATH());
	}
	/// <summary>
	/// Fades in the death and black screens, shows the lives count, then decrements it with a
	/// shaking flash. With lives left it reloads PlayScene; otherwise it saves a new overall best
	/// and shows game over with restart enabled.
	/// </summary>
	IEnumerator ON_DEATH(){
		
		death_splash_par.SetActive(true);
		yield return new WaitForSeconds(0.7f);
		show_death_screen=true;
		show_black=true;
		
		yield return new WaitForSeconds(0.2f);
		SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.game_death, 0.5f);
		yield return new WaitForSeconds(1f);
		
		text_lives.text=Game_Data.LIVES.ToString();
		show_lives=true;
		yield return new WaitForSeconds(1.1f);
		
		
		Game_Data.LIVES--;
		text_lives.text=Game_Data.LIVES.ToString();
		
		Vector2 pos=text_lives.transform.localPosition;
		
		SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.building_explode[0], 0.5f);
		// 14 steps of 0.02 s. Decay runs from 1 down to 1/14, so the colour goes from red toward
		// white and the jitter radius shrinks from 9.
		float iterations=14f;
		for(float i=0;i<iterations;i++){
			float decay=(iterations-i)/iterations;
			text_lives_o.effectColor=text_lives.color=Color.Lerp(Color.white,Color.red,decay);
			text_lives.transform.localPosition=pos+Random.insideUnitCircle.normalized*decay*9;
			yield return new WaitForSeconds(0.02f);
		}
		text_lives_o.effectColor=text_lives.color=Color.white;
		
		Ship_Controller.SCORE=0;
		// LIVES is decremented before this check, so starting from 2 lives the first death retries
		// and the second ends the game.
		if(Game_Data.LIVES!=0){
			yield return new WaitForSeconds(1.4f);
			transition_ctr.transitionCtr.do_transition(transition_ctr.transition.CLOSE);
			yield return new WaitForSeconds(1f);
			Application.LoadLevel("PlayScene");
		}else{
			yield return new WaitForSeconds(0.9f);
			show_death_screen=show_lives=false;
			yield return new WaitForSeconds(1f);
			
			// The overall best uses the run total HIGHSCORE_TRACK_POINTS, separate from the
			// per-mission bests saved on completion.
			if(PlayerPrefs.GetInt("highscore")<Game_Data.HIGHSCORE_TRACK_POINTS){
				PlayerPrefs.SetInt("highscore",Game_Data.HIGHSCORE_TRACK_POINTS);
			}
			
			gameover_highscore.text="你的分数 : <color=#ffffff>"+Game_Data.HIGHSCORE_TRACK_POINTS+"</color>\n<color=#ffff00>你的最高分 :</color> <color=#ffffff>"+PlayerPrefs.GetInt("highscore")+"</color>";
			show_gameover=true;
			button_restart.interactable=true;
		}
	}
}
