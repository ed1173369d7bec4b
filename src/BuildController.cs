/*
 * Runs the build room, where the player edits a ship on an 11×11×11 grid: taps add or remove
 * parts, and dragging orbits the camera. Start sets up ads, colour and the persistent ship model
 * on the first visit, and on later visits reactivates the existing model. A tap goes through
 * FingerTap, then buyPart or weird_tap, and all of them reach SetPart. SetPart keeps Game_Data's
 * grid, object array, lists and counters in step. get_part_cost prices the cost labels, the
 * charges and the refunds. click_continue moves on to PlayScene only once the ship has thrusters
 * and blasters.
 */
using UnityEngine;
using System.Collections;

public class BuildController : MonoBehaviour {
	public enum export_device{TEST_PC,final_Android,final_iOS};
	public export_device EXPORT_DEVICE; 

	public static BuildController buildCtr;
	public Animation money_loss;
	public UnityEngine.UI.Text text_money;
	public UnityEngine.UI.Text text_money_particle;
	public UnityEngine.UI.Image color_swatch;
	public UnityEngine.UI.Image color_swatch1;

	/// <summary>
	/// Values of this enum are stored in Game_Data.ship_parts; none marks an empty cell, and
	/// voidBlock marks a cell that is occupied but has no object.
	/// </summary>
	public enum part_type{none,cannon,cannon1,cannon2,thruster,thruster1,fin,light,COCKPIT,Block,voidBlock,SHIELD,HP_gen,auto_turret,swarm}; 
	public GameObject type_block;
	public GameObject type_COCKPIT;
	public GameObject type_cannon,type_cannon1,type_cannon2;
	public GameObject type_thruster,type_thruster1;
	public GameObject type_fin;
	public GameObject type_light;
	public GameObject type_SHIELD;
	public GameObject type_HP_gen;
	public GameObject type_auto_turret;
	public GameObject type_swarm;
	public GameObject type_shield;

	/// <summary>
	/// Half the grid width: world cell coordinates run from -maxW to maxW, so the grid holds
	/// maxW*2+1 = 11 cells per axis.
	/// </summary>
	private int maxW=5;
	/// <summary>
	/// Camera pivot at (0.5,0.5,0.5), the centre of world cell (0,0,0); it is used for both LookAt
	/// and orbiting.
	/// </summary>
	private Vector3 origin;

	/// <summary>
	/// The part the next build will place, stored as an int cast of part_type; buyPart resets it to
	/// Block after every attempt.
	/// </summary>
	public int place_special;

	public static BuildController.export_device _EXD_;
	public GameObject window_req;

	//the player can only purchase thruster and blaster, before moving to the play room
	public UnityEngine.UI.Image[] part_buttons;
	/// <summary>
	/// Parallel to part_buttons: index a of part_types, part_costs and part_icons describes button
	/// a, so these arrays must be at least as long as part_buttons.
	/// </summary>
	public part_type[] part_types;
	public UnityEngine.UI.Text[] part_costs;
	public UnityEngine.UI.Image[] part_icons;
	public Sprite[] part_SPRITES;

    void Start (){
		// LEVEL is incremented on every load of this scene, starting from Game_Data's initial -1.
		Game_Data.LEVEL++;
		buildCtr=this;
		text_money.text="$"+Game_Data.MONEY;

		//initializng costs
		for(int a=0; a<part_buttons.Length; a++){
			// Labels show the same prices that buyPart charges and FingerTap refunds.
			part_costs[a].text="$"+get_part_cost(part_types[a]);
		}

		origin=Vector3.one*.5f;

		int MAX_WIDTH=maxW*2+1;

		place_special=(int)part_type.Block;

		// The static flag limits ad initialisation to once per process; _EXD_ keeps the chosen
		// target for static access.
		if(!Game_Data.ads_init){
			Game_Data.ads_init=true;
			switch(EXPORT_DEVICE){
				case export_device.TEST_PC:
					UnityEngine.Advertisements.Advertisement.Initialize ("YOUR_ANDROID_GAME_ID", true);
					_EXD_=export_device.TEST_PC;	
					break;
				case  export_device.final_Android:
					UnityEngine.Advertisements.Advertisement.Initialize ("YOUR_ANDROID_GAME_ID", false);
					_EXD_=export_device.final_Android;
					break;
				case  export_device.final_iOS:
					UnityEngine.Advertisements.Advertisement.Initialize ("YOUR_IOS_GAME_ID", false);
					_EXD_=export_device.final_iOS;
					break;
			}
		}

		//color init
		if(!Game_Data.got_default_color){
			// On the first visit, the swatch's scene colour becomes both the default and the
			// current build colour; on later visits, the stored build colour is copied back onto
			// the swatch.
			Game_Data.default_color=color_swatch.color;
			Game_Data.build_color=color_swatch.color;
			Game_Data.got_default_color=true;
		}
		color_swatch.color=Game_Data.build_color;


		//re-use the parts
		if(!Game_Data.init_parts_created){
			Game_Data.init_parts_created=true;
			//create our model
			Game_Data.MODEL=new GameObject();
			DontDestroyOnLoad(Game_Data.MODEL);

			//create shield
			Game_Data.the_shield=Instantiate(type_shield) as GameObject;
			Game_Data.the_shield.transform.parent=Game_Data.MODEL.transform;
			Game_Data.the_shield.transform.localPosition=Vector3.one*.5f;

			Game_Data.ship_parts=new part_type[MAX_WIDTH,MAX_WIDTH,MAX_WIDTH];
			Game_Data.vis=new GameObject[MAX_WIDTH,MAX_WIDTH,MAX_WIDTH];
			// The starting ship occupies three of the four reserved centre cells; init=true
			// bypasses the centre check that would otherwise reject them.
			SetPart(new Vector3(0,1,0),part_type.COCKPIT,true,Vector3.up);
			SetPart(new Vector3(0,0,0),part_type.Block,true,Vector3.up);
			SetPart(new Vector3(0,0,-1),part_type.Block,true,Vector3.up);
			// Index (5,6,4) is world cell (0,1,-1), the fourth reserved cell. It is marked
			// occupied but gets no object, so nothing can be built there.
			Game_Data.ship_parts[maxW,maxW+1,maxW-1]=BuildController.part_type.voidBlock;
		}else{
			Game_Data.MODEL.SetActive(true);
			Game_Data.MODEL.transform.position=Vector3.zero;
			Game_Data.MODEL.transform.rotation=Quaternion.identity;

			// Every part's BoxCollider is re-enabled because FingerTap's raycast only finds parts
			// that have colliders.
			for(int a=0; a<Game_Data.vis_iterable.Count; a++){
				Game_Data.vis_iterable[a].GetComponent<BoxCollider>().enabled=true;
			}
		}


		//fire up the engines so they look natural
		if(Game_Data.num_thrusters!=0){
			SoundManagerB.soundManager.looping_thrust.Play();
		}

		if(Game_Data.num_shield!=0){
			SoundManagerB.soundManager.looping_shield.Play();
		}


		//do the tutorial if needed
		if(PlayerPrefs.GetInt("THUMBSTICK_tutorial")==0){
			// A missing key reads as 0, so the thumbstick tutorial pauses the scene until that
			// preference is set to something else.
			Scenic_controller.PAUSED=true;
		}
    }

	/// <summary>
	/// Leaving requires at least one thruster and at least one cannon or cannon1; otherwise the
	/// request window opens and window_open blocks taps.
	/// </summary>
	public void click_continue(){
		SoundManagerB.soundManager.source.PlayOneShot(SoundManagerB.soundManager.generic_click,1);
		if(Game_Data.num_thrusters==0 || Game_Data.num_cannons+Game_Data.num_heavyblast==0 ){
			Button_Ctr.buttonCtr.window_open=true;
			window_req.SetActive(true);
		}else{
			goto_play_room();
		}
	}

	public void req_window_closed(){
		window_req.SetActive(false);
		StartCoroutine(Button_Ctr.buttonCtr.close_window());
	}

	private bool changing_room=false;
	/// <summary>
	/// changing_room stops FingerTap from accepting taps during the 1.5 s wait while the closing
	/// transition plays.
	/// </summary>
	private void goto_play_room(){
		changing_room=true;
		StartCoroutine(delayed_room_change());
		transition_ctr.transitionCtr.do_transition(transition_ctr.transition.CLOSE);
	}
	private IEnumerator delayed_room_change(){
		yield return new WaitForSeconds(1.5f);
		Application.LoadLevel("PlayScene");
	}


	/// <summary>
	/// Prices per part; none, COCKPIT and voidBlock fall through to 0. A refund uses the current
	/// price, so changing a price here also changes what selling returns.
	/// </summary>
	public static int get_part_cost(part_type part){
		switch(part){
			case part_type.cannon:
				return 170;
			case part_type.cannon1:
			case part_type.cannon2:
			case part_type.thruster1:
				return 510;
			case part_type.thruster:
				return 20;
			case part_type.fin:
			case part_type.light:
			case part_type.Block:
				return 1;
			case part_type.HP_gen:
			case part_type.SHIELD:
			case part_type.auto_turret:
			case part_type.swarm:
				return 600;;
			
		}
		return 0;
	}

	/// <summary>
	/// Places or, with set == none, deletes the part in the grid cell containing v, keeping
	/// ship_parts, vis, vis_iterable, the type lists and the counters consistent. Placing into an
	/// occupied cell does nothing.
	/// </summary>
	public void SetPart(Vector3 v, part_type set,bool init, Vector3 orientation)
	{
		// This is reset before any early return, so an out-of-range or reserved delete refunds
		// get_part_cost(none) = 0.
		most_recently_deleted=part_type.none;
		// Each world coordinate is floored and offset by maxW; for example v = (-0.3, 1.2, 0)
		// floors to (-1, 1, 0), which gives index (4, 6, 5).
		int x=(int)(Mathf.Floor(v.x)+maxW);
		int y=(int)(Mathf.Floor(v.y)+maxW);
		int z=(int)(Mathf.Floor(v.z)+maxW);


		int MAX_WIDTH=maxW*2+1;

		//check bounds, we DONT want an error
		if(x<0 || y<0 || z<0 || x>=MAX_WIDTH || y>=MAX_WIDTH || z>=MAX_WIDTH){
			return; //not valid
		}

		//keep out of center
		if(!init){
			Vector3 here=new Vector3(x,y,z);
			// These are indices of world cells (0,0,0), (0,1,0), (0,0,-1) and (0,1,-1), the
			// cockpit core, which players can neither build on nor delete.
			if(here== new Vector3(maxW,maxW,maxW) ||
			   here== new Vector3(maxW,maxW+1,maxW) ||
			   here== new Vector3(maxW,maxW,maxW-1) ||
			   here== new Vector3(maxW,maxW+1,maxW-1)){
			   return;
			}
		}


		if(set==part_type.none){
			//delete existing
			//need to remember it for refunds
			most_recently_deleted=Game_Data.ship_parts[x,y,z];
			Game_Data.ship_parts[x,y,z] = part_type.none;

			switch(most_recently_deleted){

				case part_type.cannon:
					Game_Data.num_cannons--;
					Game_Data.blasters.Remove(Game_Data.vis[x,y,z].transform.Find("blaster").gameObject);
					break;
				case part_type.cannon1:
					Game_Data.num_heavyblast--;
					Game_Data.blasters_hvy.Remove(Game_Data.vis[x,y,z].transform.Find("blaster").gameObject);
					break;
				case part_type.HP_gen:
					Game_Data.num_HP_gen--;
					break;
				case part_type.SHIELD:
					Game_Data.num_shield--;
					if(Game_Data.num_shield==0){
						SoundManagerB.soundManager.looping_shield.Stop();
					}
					break;
				case part_type.cannon2:
					Game_Data.blasters_bomb.Remove(Game_Data.vis[x,y,z].transform.Find("blaster").gameObject);
					break;

				case part_type.thruster:
				case part_type.thruster1:
					Game_Data.num_thrusters--;
					if(Game_Data.num_thrusters==0){
						SoundManagerB.soundManager.looping_thrust.Stop();
					}
					Game_Data.thrusters_quads.Remove(Game_Data.vis[x,y,z].transform.Find("thruster").Find("Quad").gameObject);
					Game_Data.thrusters_particles.Remove(Game_Data.vis[x,y,z].transform.Find("thruster").Find("superParticles").GetComponent<ParticleSystem>());
					break;
			}		

			// voidBlock cells and cells that were already empty have no object, so only the grid
			// entry is cleared for them.
			if(Game_Data.vis[x,y,z]!=null){

				//remove from lists
				if(most_recently_deleted==part_type.Block){
					Game_Data.blocks_iterable.Remove(Game_Data.vis[x,y,z]);
				}
				Game_Data.vis_iterable.Remove(Game_Data.vis[x,y,z]);
				GameObject.Destroy(Game_Data.vis[x,y,z]);
				Game_Data.vis[x,y,z]=null;
			}
		}else if(Game_Data.ship_parts[x,y,z]==part_type.none){
			// The grid entry is written before the switch, so even the voidBlock case below leaves
			// the cell occupied.
			Game_Data.ship_parts[x,y,z] = set;
			GameObject rep=null;
			bool requires_orientation=false;
			switch(set){
				case part_type.cannon:
					rep=type_cannon;
					break;
				case part_type.cannon1:
					rep=type_cannon1;
					break;
				case part_type.cannon2:
					rep=type_cannon2;
					break;
				case part_type.thruster:
					rep=type_thruster;
					break;
				case part_type.thruster1:
					rep=type_thruster1;
					break;
				case part_type.fin:
 					rep=type_fin;
					requires_orientation=true;
					break;
				case part_type.light:
					rep=type_light;
					requires_orientation=true;
					break;
				case part_type.COCKPIT:
					rep=type_COCKPIT;
					break;
				case part_type.Block:
					rep=type_block;
					break;
				case part_type.voidBlock:
					// Leaves without creating an object or adding to vis_iterable, which buyPart
					// reads as "nothing placed" and so charges nothing.
					return;

				case part_type.SHIELD:
					rep=type_SHIELD;
					requires_orientation=true;
					break;
				case part_type.HP_gen:
					rep=type_HP_gen;
					requires_orientation=true;
					break;
				case part_type.auto_turret:
					rep=type_auto_turret;
					requires_orientation=true;
					break;
				case part_type.swarm:
					rep=type_swarm;
					requires_orientation=true;
					break;

			}
			GameObject inst=Instantiate(rep) as GameObject;
			// The object sits at the cell's minimum corner (the floored coordinates), not at its
			// centre.
			inst.transform.position=new Vector3(Mathf.Floor(v.x),Mathf.Floor(v.y),Mathf.Floor(v.z));
			Game_Data.vis[x,y,z]=inst;
			Game_Data.vis_iterable.Add(inst);
			inst.transform.parent=Game_Data.MODEL.transform;



			if(set==part_type.Block){
				Game_Data.blocks_iterable.Add(inst);
			}

			//add to lists
			switch(set){
				case part_type.cannon:
					Game_Data.num_cannons++;
					Game_Data.blasters.Add(inst.transform.Find("blaster").gameObject);
					break;
				case part_type.cannon1:
					Game_Data.num_heavyblast++;
					Game_Data.blasters_hvy.Add(inst.transform.Find("blaster").gameObject);
					break;
				case part_type.HP_gen:
					Game_Data.num_HP_gen++;
					break;
				case part_type.SHIELD:
					Game_Data.num_shield++;
					break;
				case part_type.cannon2:
					Game_Data.blasters_bomb.Add(inst.transform.Find("blaster").gameObject);
					break;

				case part_type.thruster:
				case part_type.thruster1:
					Game_Data.num_thrusters++;
					Game_Data.thrusters_quads.Add(inst.transform.Find("thruster").Find("Quad").gameObject);
					Game_Data.thrusters_particles.Add(inst.transform.Find("thruster").Find("superParticles").GetComponent<ParticleSystem>());
					break;
			}



			//change the color if need be
			if(set==part_type.Block){
				inst.transform.Find("model").GetComponent<Renderer>().material.color=color_swatch.color;
			}else if(requires_orientation){
				// Only the part types flagged above are turned. For each direction other than up,
				// the object is rotated and/or mirrored, and its position is shifted within the
				// cell; up keeps the prefab's pose.
				if(orientation==Vector3.up){
				}else if(orientation==Vector3.down){
					inst.transform.localScale=new Vector3(1,-1,1);
					inst.transform.position+=Vector3.up;
				}else if(orientation==Vector3.left){
					inst.transform.rotation=Quaternion.Euler(0,0,90);
					inst.transform.position+=Vector3.right;
				}else if(orientation==Vector3.right){
					inst.transform.rotation=Quaternion.Euler(0,0,270);
					inst.transform.position+=Vector3.up;
				}else if(orientation==Vector3.forward){
					inst.transform.rotation=Quaternion.Euler(90,0,0);
					inst.transform.localScale=new Vector3(1,-1,1);
					inst.transform.position+=new Vector3(0,1,1);
				}else if(orientation==Vector3.back){
					inst.transform.rotation=Quaternion.Euler(90,0,0);
					inst.transform.localScale=new Vector3(1,1,-1);
				}
			}
		}
	}

	/// <summary>
	/// Each physics step fades the money text back to black and eases the shield bubble toward its
	/// target size.
	/// </summary>
	void FixedUpdate(){
		text_money.color=Color.Lerp(text_money.color,Color.black,Time.fixedDeltaTime*1);
		// Target scale is 0 with no shields, otherwise 3.5 × (1 + min(0.2n, 0.7)). For example, n
		// = 2 gives 4.9, and n ≥ 4 caps at 5.95. Each step covers fixedDeltaTime × 4 of the
		// remaining gap.
		Game_Data.the_shield.transform.localScale=Vector3.Lerp(Game_Data.the_shield.transform.localScale,(Vector3.one*3.5f * ( (Game_Data.num_shield==0?0:1) + Mathf.Clamp(Game_Data.num_shield*.2f,0,.7f) )),Time.fixedDeltaTime*4);


		// Keeps the camera aimed at the pivot after the orbiting done in Update.
		this.transform.LookAt(origin);
	}

	/// <summary>
	/// A press and release less than 15 pixels apart counts as a tap; a drag still orbits the
	/// camera while the button is held.
	/// </summary>
	private float clickThreshold=15f;
	private Vector2 clickStart,lastMousePos;
	private float panSpeed=0.27f;

	public float tutorial_rotate_amount;

	private void Update(){
		if(Input.GetMouseButtonDown(0)){
			clickStart=lastMousePos=Input.mousePosition;
		}

		if(Input.GetMouseButtonUp(0) && Vector2.Distance(clickStart,Input.mousePosition)<clickThreshold){
			FingerTap();	
		}		
		if(Input.GetMouseButton(0))
		{
			// Pan the camera
			Vector2 mouseDisplacement=new Vector2 (Input.mousePosition.x,Input.mousePosition.y)-lastMousePos; 
			lastMousePos=new Vector2 (Input.mousePosition.x,Input.mousePosition.y);

			// Horizontal drag orbits about world up. Vertical drag orbits about the camera's
			// sideways axis (forward × up), at 0.27 degrees per pixel.
			transform.RotateAround(origin, Vector3.up, mouseDisplacement.x * panSpeed);
			transform.RotateAround(origin, Vector3.Cross(transform.forward, Vector3.up), mouseDisplacement.y * panSpeed);
			
			// Accumulates total absolute degrees rotated, whichever way the drag goes.
			tutorial_rotate_amount+= Mathf.Abs(mouseDisplacement.x * panSpeed) + Mathf.Abs(mouseDisplacement.y*panSpeed);
		}
	}

	/// <summary>
	/// Written by SetPart and read straight after a delete to compute the refund.
	/// </summary>
	public part_type most_recently_deleted;

	/// <summary>
	/// Handles a tap: a ray hit on a part deletes or builds next to it, and a miss falls back to
	/// weird_tap. The hit test uses a maximum distance of 10 units.
	/// </summary>
	private void FingerTap(){
		if(Button_Ctr.buttonCtr.window_open || changing_room){
			return;
		} //dont accept inputs while a window is open

		if(Button_Ctr.buttonCtr.showing_tutorial){
			// Any tap that is accepted advances the tutorial, even one that misses the ship.
			Button_Ctr.buttonCtr.first_block_built();
		}

		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
         
		//see if we can hit any blocks
		if (Physics.Raycast(ray, out hit,10)){
			//hit a part!

			//deleting?
			if(Button_Ctr.buttonCtr.buttonSelected==(int)Button_Ctr.game_button.DELETE){
				// The hit point lies on the part's surface, so it is pushed 0.01 along the
				// camera's view into the hit part's own cell before flooring.
				Vector3 V=hit.point+transform.forward*.01f;
				SetPart(V,part_type.none,false,Vector3.up);
				SoundManagerB.soundManager.source.PlayOneShot(SoundManagerB.soundManager.sell_sound,.5f);

				money_loss.Stop();
				money_loss.Play();

				text_money.color=text_money_particle.color=Color.green;
				text_money_particle.text="+$"+get_part_cost(most_recently_deleted);
				// The refund is added back and the text flashes green; text_money then fades to
				// black in FixedUpdate.
				Game_Data.MONEY+= get_part_cost(most_recently_deleted); //refund
				text_money.text="$"+Game_Data.MONEY; 
			}else{
				// Building is refused once money is zero or below.
				if(Game_Data.MONEY<=0){
					return;
				}
				//determine orientation based off positions
				Vector3 orientation= Vector3.up;

				// Position relative to the hit part's minimum corner shows which face was hit. For
				// example, a hit at (2, 0.4, 0.7) on a part at (2,0,0) gives x ≈ 0, so the face is
				// -x and the orientation is left; with no match, the orientation stays up.
				Vector3 relative_pos=hit.point-hit.transform.position;
				float tolerance=0.01f;
				if(Mathf.Abs(relative_pos.x)<tolerance)			orientation=Vector3.left;
				else if(Mathf.Abs(relative_pos.y)<tolerance)	orientation=Vector3.down;
				else if(Mathf.Abs(relative_pos.z)<tolerance)	orientation=Vector3.forward;
				else if(Mathf.Abs(relative_pos.x-1)<tolerance)	orientation=Vector3.right;
				else if(Mathf.Abs(relative_pos.y-1)<tolerance)	orientation=Vector3.up;
				else if(Mathf.Abs(relative_pos.z-1)<tolerance)	orientation=Vector3.back;

				//set part
				Vector3 V=hit.point-(transform.forward*.01f);
				// V is moved 0.01 back toward the camera, off the hit face into the neighbouring
				// cell. In the -x example this gives x just below 2, so the cell is at x = 1.
				buyPart(V, orientation);

			}
		}else if(Button_Ctr.buttonCtr.buttonSelected!=(int)Button_Ctr.game_button.DELETE && Game_Data.MONEY>0){
			//weird tap behavior: add piece in last closest plane of parts

			//build block if near our center
			weird_tap(ray);
		}
	
	
	}

	/// <summary>
	/// Plays the sound for the selected part, then tries to place it, resets the build UI and
	/// selection, and charges only if a part actually appeared.
	/// </summary>
	public void buyPart(Vector3 v, Vector3 orientation){
		switch((part_type)place_special){
			case part_type.thruster:
				SoundManagerB.soundManager.source.PlayOneShot(SoundManagerB.soundManager.appear_thruster,1);
				SoundManagerB.soundManager.looping_thrust.Play();
				break;
			case part_type.SHIELD:
				SoundManagerB.soundManager.source.PlayOneShot(SoundManagerB.soundManager.appear_shield,1);
				SoundManagerB.soundManager.looping_shield.Play();
				break;
			case part_type.cannon:
			case part_type.cannon1:
			case part_type.cannon2:
			case part_type.auto_turret:
				SoundManagerB.soundManager.source.PlayOneShot(SoundManagerB.soundManager.appear_cannon,1);
				break;
			case part_type.HP_gen:
			case part_type.swarm:
				SoundManagerB.soundManager.source.PlayOneShot(SoundManagerB.soundManager.appear_shield,1);
				break;
			default:
				SoundManagerB.soundManager.source.PlayOneShot(SoundManagerB.soundManager.build_sound,.2f);
				break;
		}




		// SetPart adds to vis_iterable on every successful placement and on no other path, so the
		// count before and after shows whether anything was built.
		int parts_before=Game_Data.vis_iterable.Count;
		SetPart(v,(part_type)place_special,false,orientation); //attach 


		// The UI returns to the normal layer, and the selected button is reset whether or not
		// placement succeeded.
		Button_Ctr.buttonCtr.UI_layer.SetActive(true);
		Button_Ctr.buttonCtr.PLACE_layer.SetActive(false);
		Button_Ctr.buttonCtr.buttonClicked((int)Button_Ctr.game_button.NONE); //handles if overshoot

		// The cost is taken only when SetPart actually placed the part.
		if(Game_Data.vis_iterable.Count>parts_before){
			text_money.color=Color.red;
			Game_Data.MONEY-= get_part_cost((part_type)place_special);
			text_money.text="$"+Game_Data.MONEY; 
			money_loss.Stop();
			money_loss.Play();

			text_money_particle.color=Color.black;
			text_money_particle.text="-$"+get_part_cost((part_type)place_special);
		}
		// After any attempt, the next build defaults to a plain block.
		place_special = (int)part_type.Block;

	}
	

	/// <summary>
	/// Fallback for taps that hit nothing. It picks the empty cell touching the ship whose centre
	/// is closest to the tap ray, within 1.5 units, orients the part from its neighbours, and buys
	/// it there.
	/// </summary>
	public void weird_tap(Ray ray){

		//go through the blocks
		//		count non-empty
		//		count empty within 2
		//		count empty within .5


		int nonEmpty=0;
		int ttlEmpty=0;
		int planarEmpty=0;

		float closest=float.MaxValue;
		Vector3 block=Vector3.one*(-999);

		int MAX_WIDTH=maxW*2+1;
		for(int x=0; x<MAX_WIDTH; x++){
			for(int y=0; y<MAX_WIDTH; y++){
				for(int z=0; z<MAX_WIDTH; z++){
					if(Game_Data.ship_parts[x,y,z]==part_type.none){
						// Only empty cells with at least one occupied face neighbour are
						// candidates; cells outside the grid count as empty.
						bool allNeighboursEmpty= isEmpty(x+1,y,z) && isEmpty(x-1,y,z) && isEmpty(x,y+1,z) &&isEmpty(x,y-1,z) && isEmpty(x,y,z+1) && isEmpty(x,y,z-1);
						if(!allNeighboursEmpty){

							nonEmpty++;

							//relative position
							Vector3 point=new Vector3(x-maxW , y-maxW , z-maxW) + Vector3.one *.5f;

							//distance to line is smallest
							float dist=DistanceToLine(ray,point);
							float tolerance=1.5f;
							if(dist<tolerance){
								ttlEmpty++;
								//store
								if(dist<closest){
									planarEmpty++;
									closest=dist;
									block=new Vector3(x-maxW , y-maxW , z-maxW); //block with closest point needed
								}
							}
						} 
					} 
				}
			}
		}

		// A block still at -999 on every axis means no candidate was within tolerance, so nothing
		// is built.
		if(block!=Vector3.one*-999){ //we got a build rn
			//determine orientation oof the block
			//how many neighbors do each of its adjacent cells have?
			int contX=(int)(block.x+maxW);
			int contY=(int)(block.y+maxW);
			int contZ=(int)(block.z+maxW);

			Vector3 orientationFromBlock=Vector3.zero;
			Vector3 orientation=Vector3.up;
			// The six neighbours are checked in the order +x, -x, +y, -y, +z, -z, and each
			// occupied one overwrites the result, so the last match wins.
			if(isValid(contX+1,contY,contZ) && Game_Data.ship_parts[contX+1,contY,contZ] != part_type.none ){
				orientation=Vector3.left;
				if(Game_Data.ship_parts[contX+1,contY,contZ] == part_type.Block){
					orientationFromBlock=orientation;
				}
			}
			if(isValid(contX-1,contY,contZ) && Game_Data.ship_parts[contX-1,contY,contZ] != part_type.none ) {
				orientation=Vector3.right;
				if(Game_Data.ship_parts[contX-1,contY,contZ] == part_type.Block){
					orientationFromBlock=orientation;
				}
			}
			if(isValid(contX,contY+1,contZ) && Game_Data.ship_parts[contX,contY+1,contZ] != part_type.none ) {
				orientation=Vector3.down;
				if(Game_Data.ship_parts[contX,contY+1,contZ] == part_type.Block){
					orientationFromBlock=orientation;
				}
			}
			if(isValid(contX,contY-1,contZ) && Game_Data.ship_parts[contX,contY-1,contZ] != part_type.none ) {
				orientation=Vector3.up;
				if(Game_Data.ship_parts[contX,contY-1,contZ] == part_type.Block){
					orientationFromBlock=orientation;
				}
			}
			if(isValid(contX,contY,contZ+1) && Game_Data.ship_parts[contX,contY,contZ+1] != part_type.none ) {
				orientation=Vector3.forward;
				if(Game_Data.ship_parts[contX,contY,contZ+1] == part_type.Block){
					orientationFromBlock=orientation;
				}
			}
			if(isValid(contX,contY,contZ-1) && Game_Data.ship_parts[contX,contY,contZ-1] != part_type.none ) {
				orientation=Vector3.back;
				if(Game_Data.ship_parts[contX,contY,contZ-1] == part_type.Block){
					orientationFromBlock=orientation;
				}
			}

			// A Block neighbour takes precedence over other parts. For example, a Block at +x and
			// a cannon at -y give left rather than up.
			if(orientationFromBlock==Vector3.zero)
				buyPart(block,orientation);
			else
				buyPart(block,orientationFromBlock);
		}
	}
	//distance between a ray and a point
	public static float DistanceToLine(Ray ray, Vector3 point) {
		// Ray keeps its direction normalised, so this cross product's magnitude is the
		// perpendicular distance from point to the ray's infinite line, including behind the
		// origin.
		return Vector3.Cross(ray.direction, point - ray.origin).magnitude;
	}


	/// <summary>
	/// True when every index lies in 0..maxW*2 on all three axes.
	/// </summary>
	public bool isValid(int x, int y, int z){
		int MAX_WIDTH=maxW*2+1;
		if(x<0 || y<0 || z<0 || x>=MAX_WIDTH || y>=MAX_WIDTH || z>=MAX_WIDTH){
			return false;
		}
		return true;
	}
	/// <summary>
	/// Treating out-of-grid indices as empty lets neighbour checks on border cells run without
	/// indexing outside the arrays.
	/// </summary>
	public bool isEmpty(int x, int y, int z){
		if(!isValid(x, y, z))
			return true;

		return Game_Data.ship_parts[x,y,z]==part_type.none;
	}


}
