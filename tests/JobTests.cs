// One short test a job of the game, driven through the start as a player drives it.
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class JobTests : Play
{
	[Fact]
	public void J01_Begin_fades_the_splash_and_loads_BuildScene_half_a_second_later()
	{
		// After "click begin" and 0.3 s the title scene is still up with the splash showing. The
		// next 0.3 s, 0.6 s in all, is enough for BuildScene to be loaded.
		Run("load TitleScene", "click begin", "wait 0.3");
		Assert.Equal("TitleScene", Engine.scene);
		Assert.Contains("splash", Run("show"));
		Run("wait 0.3");
		Assert.Equal("BuildScene", Engine.scene);
	}

	[Fact]
	public void J02_First_visit_sets_up_the_game_and_keeps_the_ship()
	{
		// Play sets LEVEL to -1, so this first BuildScene load is what sets it to 0 and builds the
		// starting ship. That ship is the cockpit at (0,1,0) and blocks at (0,0,0) and (0,0,-1),
		// three visible parts in all.
		string screen = Run("load BuildScene");
		Assert.Equal(0, Game_Data.LEVEL);
		Assert.Contains("[money] $2000", screen);
		Assert.Contains("COCKPIT (0,1,0)", screen);
		Assert.Contains("Block (0,0,0)", screen);
		Assert.Contains("Block (0,0,-1)", screen);
		Assert.Equal("$510", BuildController.buildCtr.part_costs[1].text);
		Assert.Equal("YOUR_ANDROID_GAME_ID", Advertisement.gameId);
		Assert.Equal(new Vector3(-540, 305, 0), BuildController.buildCtr.text_money.transform.localPosition);
		GameObject model = Game_Data.MODEL;
		// A round trip through PlayScene must hand back the very same MODEL object with still
		// three parts, so a second visit neither rebuilds nor duplicates the ship.
		Run("load PlayScene", "load BuildScene");
		Assert.Same(model, Game_Data.MODEL);
		Assert.Equal(3, Game_Data.vis_iterable.Count);
	}

	[Fact]
	public void J03_A_tap_on_a_face_buys_a_block_into_the_cell_beyond_it()
	{
		Run("load BuildScene");
		// BuyInFront taps the point (0.5, 0.5, -1), the front face of the block at (0,0,-1). The
		// new block therefore goes one cell further, into (0,0,-2), for 1 coin: 2000 becomes 1999.
		BuyInFront("Block", 0, 0, -2);
		Assert.Equal(BuildController.part_type.Block, Cell(0, 0, -2));
		Assert.Equal(1999, Game_Data.MONEY);
		// This tap hits the top face of the block at (0,0,-1). The cell above it holds a voidBlock
		// (see SetPart_refuses_cells_off_the_grid_the_centre_and_taken_ones), so nothing is bought
		// and the money stays 1999.
		TapAt(new Vector3(0.5f, 1, -0.5f));
		Assert.Equal(1999, Game_Data.MONEY);
		// A raw screen tap builds as well: it puts a Block beside the centre block, in (1,0,0).
		Run("tap 760 360");
		Assert.Equal(BuildController.part_type.Block, Cell(1, 0, 0));
		// With no money left, the same kind of tap, now on the front of (0,0,-2), leaves (0,0,-3)
		// empty.
		Game_Data.MONEY = 0;
		TapAt(new Vector3(0.5f, 0.5f, -1));
		Assert.Equal(BuildController.part_type.none, Cell(0, 0, -3));
	}

	[Fact]
	public void J04_Delete_removes_the_tapped_part_and_refunds_it()
	{
		Run("load BuildScene");
		// The cannon costs 170 (2000 becomes 1830). Deleting it refunds the full amount, printed
		// as "+$170", and takes it out of Game_Data.blasters.
		BuyInFront("cannon", 0, 0, -2);
		Assert.Equal(1830, Game_Data.MONEY);
		Run("click delete");
		// The tap's own output is joined to the show output that follows, so the refund text is
		// found whichever of the two prints it.
		string screen = TapAt(new Vector3(0.5f, 0.5f, -2)) + Run("show");
		Assert.Equal(BuildController.part_type.none, Cell(0, 0, -2));
		Assert.Equal(2000, Game_Data.MONEY);
		Assert.Contains("+$170", screen);
		Assert.Empty(Game_Data.blasters);
	}

	[Fact]
	public void J05_The_parts_window_greys_what_is_too_dear_and_keeps_the_counters()
	{
		Run("load BuildScene");
		Game_Data.MONEY = 500;
		// At 500 the seven greyed names match the seven costs above 500 in Part_costs: three of
		// 510 and four of 600.
		Assert.Contains("greyed out: cannon1 cannon2 thruster1 SHIELD HP_gen auto_turret swarm", Run("click parts", "show"));
		// Clicking a greyed part does not select it, so place_special stays at Block.
		Run("click SHIELD");
		Assert.Equal((int)BuildController.part_type.Block, BuildController.buildCtr.place_special);
		// The thruster costs 20, so at 500 it is selected and its icon shows. The thrust sound
		// starts with the first thruster and stops, along with its particles, when the last one is
		// deleted.
		Run("click thruster");
		Assert.Equal("thruster icon", Button_Ctr.buttonCtr.PLACE_ico.sprite.name);
		Run("wait 0.2");
		TapAt(new Vector3(0.5f, 0.5f, -1));
		Assert.Equal(1, Game_Data.num_thrusters);
		Assert.True(SoundManagerB.soundManager.looping_thrust.isPlaying);
		Run("click delete");
		TapAt(new Vector3(0.5f, 0.5f, -1));
		Assert.Equal(0, Game_Data.num_thrusters);
		Assert.Empty(Game_Data.thrusters_particles);
		Assert.False(SoundManagerB.soundManager.looping_thrust.isPlaying);
	}

	[Fact]
	public void J06_A_swatch_recolours_every_block_and_the_next_ones()
	{
		// A swatch pick closes the picker within 0.2 s. A block bought afterwards gets the red
		// too, and the colour list ends right after that one entry, so every block on the ship
		// shares it.
		Run("load BuildScene", "click colors", "click red", "wait 0.2");
		Assert.False(Button_Ctr.buttonCtr.colorPicker.activeSelf);
		BuyInFront("Block", 0, 0, -2);
		Assert.Contains("block colours: RGBA(0.90, 0.20, 0.20, 1.00)\n", Run("show"));
	}

	[Fact]
	public void J07_A_drag_orbits_the_camera_and_the_hints_come_and_go()
	{
		Run("load BuildScene");
		// The "tap to build" hint shows until the first part is bought. The next hint appears 2.6
		// s later and is cleared by a drag.
		Assert.Contains("[Text] tap to build", Run("show"));
		BuyInFront("Block", 0, 0, -2);
		Assert.DoesNotContain("[Text]", Run("show"));
		Assert.Contains("[Text] 拖动以旋转视图", Run("wait 2.6", "show"));
		Vector3 before = BuildController.buildCtr.transform.position;
		// A drag of 200 across moves the BuildController's transform more than 2 units from where
		// it was.
		Run("drag 200 0", "wait 0.1");
		Assert.True(Vector3.Distance(before, BuildController.buildCtr.transform.position) > 2);
		Assert.DoesNotContain("[Text]", Run("show"));
	}

	[Fact]
	public void J08_Continue_needs_a_thruster_and_a_cannon()
	{
		Run("load BuildScene");
		// Without a thruster and a cannon, continue only opens the requirement message, and ok
		// closes it again.
		Assert.Contains("[requirement]", Run("click continue", "show"));
		Assert.DoesNotContain("[requirement]", Run("click ok", "show"));
		Game_Data.MONEY = 10000;
		BuyInFront("thruster", 0, 0, -2);
		BuyInFront("cannon1", 0, 0, -3);
		// With both parts the bars are closed by 1.4 s while BuildScene is still loaded. The scene
		// switches to PlayScene between 1.4 s and 1.6 s.
		Assert.Contains("transition bars: closed", Run("click continue", "wait 1.4", "show"));
		Assert.Equal("BuildScene", Engine.scene);
		Run("wait 0.2");
		Assert.Equal("PlayScene", Engine.scene);
	}

	[Fact]
	public void J09_The_first_play_waits_with_the_joystick_tutorial()
	{
		// With no THUMBSTICK_tutorial flag saved (Play clears all prefs), the first play pauses
		// and holds the ship at z = 0 until the tutorial is dismissed. Dismissing it saves the
		// flag as 1, and the ship then moves past z = 5 within a second.
		Run("load BuildScene", "load PlayScene", "wait 1");
		Assert.True(Scenic_controller.PAUSED);
		Assert.Equal(0, Ship_Controller.shipCtr.transform.position.z);
		string screen = Run("click tutorial_ok", "wait 1", "show");
		Assert.Contains("[mission text] 任务1 - ", screen);
		Assert.Equal(1, PlayerPrefs.GetInt("THUMBSTICK_tutorial"));
		Assert.True(Ship_Controller.shipCtr.transform.position.z > 5);
	}

	[Fact]
	public void J10_The_mission_start_names_the_theme_and_the_loop()
	{
		// The mission number shown is LEVEL + 1, so LEVEL 5 reads 任务6, followed by the theme name
		// and a loop count of 2.
		Game_Data.LEVEL = 5;
		Run("load PlayScene");
		Assert.Contains("[mission text] 任务6 - <color=#00eeff>深空</color> <color=#ffff00>2</color>", Run("wait 1", "show"));
		// The play buttons stay hidden while the mission text shows and are back 3 s later.
		Assert.Contains("play buttons hidden", Run("show"));
		Assert.Contains("play buttons shown", Run("wait 3", "show"));
	}

	[Fact]
	public void J11_The_theme_follows_the_level_and_the_floor_segments_recycle()
	{
		// LEVEL 1 gets the space theme, with the floor hidden, black fog and no snow. LEVEL 2 gets
		// the snow theme with snow on.
		Game_Data.LEVEL = 1;
		Assert.Contains("level 1: floor space floor (hidden), fog RGBA(0.00, 0.00, 0.00, 1.00), backdrop space backdrop, snow off", Run("load PlayScene"));
		Game_Data.LEVEL = 2;
		Assert.Contains("floor snow floor, fog RGBA(0.90, 0.90, 1.00, 1.00), backdrop snow backdrop, snow on", Run("load PlayScene"));
		// After 3.5 s the first floor segment has been moved to z = 300 and refilled with scenery
		// beside its floor plane. The same object is reused rather than a new segment being made.
		GameObject first = Scenic_controller.scenicCtr.FLOOR[0];
		Run("wait 3.5");
		Assert.Equal(300, first.transform.position.z);
		Assert.Contains(first.transform.Cast<Transform>(), t => t.name != "floor plane");
	}

	[Fact]
	public void J12_The_ship_flies_steers_within_bounds_boosts_and_is_lifted_off_the_floor()
	{
		// Fly gives a ship with a thruster and a cannon, past the tutorial. Holding right for 3 s
		// stops at x = 14 and banks the ship, and 2 s without input levels it again.
		Ship_Controller ship = Fly();
		Run("hold right 3");
		Assert.Equal(14, ship.transform.position.x);
		Assert.NotEqual(Quaternion.identity.y, ship.transform.rotation.y);
		Run("wait 2");
		Assert.True(Mathf.Abs(ship.transform.rotation.y) < 0.01f);
		// Split("== ").Last() keeps only the last part of the show output, so earlier readings
		// cannot satisfy the check. Half a second of boost brings the speed to 0.77, and 0.1 s
		// more turns on the boost particles.
		Assert.Contains("speed 0.77", Run("hold O 0.5", "show").Split("== ").Last());
		Assert.Contains("boost particles on", Run("hold O 0.1", "show").Split("== ").Last());
		// The camera stays within 12 units of the ship while it boosts.
		Assert.True(Vector3.Distance(Camera.main.transform.position, ship.transform.position) < 12);
		// Holding down for 3 s leaves the ship no lower than y = -9 but costs health.
		// Space_has_no_floor_check shows that the same hold in space stops at -9 with no loss.
		Run("hold down 3");
		Assert.True(ship.transform.position.y >= -9);
		Assert.True(Health < 100);
	}

	[Fact]
	public void J13_A_volley_that_hits_an_enemy_damages_it_and_counts_the_hit()
	{
		Ship_Controller ship = Fly();
		GameObject ufo = Object.Instantiate(Scenic_controller.scenicCtr.type_UFO);
		// The UFO is put 25 units ahead of the first blaster and 0.75 below it. At level 0 it
		// loses 0.35 + 0.22 + 2 = 2.57 of 3, leaving 0.43.
		// The_early_bullet_bonus_goes_to_plain_enemies_before_level_3_only shows the 2 is a bonus
		// for plain enemies only.
		ufo.transform.position = Game_Data.blasters[0].transform.position + new Vector3(0, -0.75f, 25);
		Run("press L", "wait 0.1");
		Assert.Equal(1, ship.stat_hits);
		Assert.Equal(3 - (0.35f + 0.22f + 2), ufo.GetComponent<ENEMY>().HEALTH, 3);
		Assert.NotEmpty(Live("HIT"));
	}

	[Fact]
	public void J14_A_bomb_greys_its_button_for_5_s_and_blasts_enemies_within_20()
	{
		Fly("cannon2");
		ENEMY near = Object.Instantiate(Scenic_controller.scenicCtr.type_UFO).GetComponent<ENEMY>();
		// The bomb press greys its button at once. Within 0.2 s the enemy 30 ahead of the bomb
		// blaster has lost 10.5 of its 20 health, and 5 s later the button is ready again.
		near.transform.position = Game_Data.blasters_bomb[0].transform.position + new Vector3(0, -0.75f, 30);
		near.HEALTH = 20;
		Assert.Contains("bomb button grey", Run("press P", "show"));
		Run("wait 0.2");
		Assert.Equal(20 - 10.5f, near.HEALTH, 3);
		Assert.Contains("bomb button ready", Run("wait 5", "show"));
	}

	[Fact]
	public void J15_Rings_give_points_and_end_with_their_collect_animation()
	{
		Ship_Controller ship = Fly();
		GameObject ring = Object.Instantiate(Scenic_controller.scenicCtr.type_gold);
		// The ring sits 1 unit ahead of the ship and 0.5 below. Touching it adds 14 to the score
		// and counts one gold ring, and within 0.7 s it is destroyed, so it compares equal to
		// null.
		ring.transform.position = ship.transform.position + new Vector3(0, -0.5f, 1);
		Run("wait 0.1");
		Assert.Equal(14, Ship_Controller.SCORE);
		Assert.Equal(1, ship.stat_gold);
		Run("wait 0.6");
		Assert.True(ring == null);
	}

	[Fact]
	public void J16_A_crash_costs_health_and_a_shield_takes_a_whole_hit()
	{
		Fly("SHIELD");
		Game_Data.LEVEL = 18;
		// At LEVEL 18 the shield takes the first crash whole. The second crash costs 21 × 1.75 =
		// 36.75, and a bad_hit straight after costs nothing. After 1 s a bad_hit costs 5 × 1.75 =
		// 8.75, leaving 100 − 26 × 1.75 = 54.5.
		Touch("Untagged");
		Assert.Equal(100, Health);
		Touch("Untagged");
		Assert.Equal(100 - 21 * 1.75f, Health, 3);
		Touch("bad_hit");
		Assert.Equal(100 - 21 * 1.75f, Health, 3);
		Run("wait 1");
		Touch("bad_hit");
		Assert.Equal(100 - 26 * 1.75f, Health, 3);
	}

	[Fact]
	public void J17_An_enemy_scores_its_points_once_and_explodes()
	{
		Ship_Controller ship = Fly();
		ENEMY boss = Object.Instantiate(Scenic_controller.scenicCtr.type_UFO_flyby).GetComponent<ENEMY>();
		Run("wait 0.1");
		// The flyby boss is hit twice for 10 after 0.1 s, yet scores once: 70 points and one enemy
		// counted, with an explosion left behind.
		boss.HIT(10, false);
		boss.HIT(10, false);
		Run("wait 0.1");
		Assert.Equal(70, Ship_Controller.SCORE);
		Assert.Equal(1, ship.stat_enemy);
		Assert.NotEmpty(Live("EXPLOSION"));
	}

	[Fact]
	public void J18_The_auto_turret_and_the_swarm_hurt_enemies_on_their_own()
	{
		Fly("auto_turret", "swarm");
		// The enemies already in the level are destroyed first. After 6 s the placed target has
		// lost at least 2.9 of its 100 health, and a swarm node is out.
		foreach (GameObject g in Scenic_controller.scenicCtr.active_enemies.ToArray()) Object.Destroy(g);
		ENEMY target = Object.Instantiate(Scenic_controller.scenicCtr.type_UFO).GetComponent<ENEMY>();
		target.HEALTH = 100;
		target.transform.position = Ship_Controller.shipCtr.transform.position + new Vector3(0, 5, 60);
		Run("wait 6");
		Assert.True(target.HEALTH <= 100 - 2 - 0.9f);
		Assert.NotEmpty(Live("swarm node"));
	}

	[Fact]
	public void J19_The_bosses_end_the_level_and_next_goes_back_to_build()
	{
		Fly("auto_turret", "swarm");
		// Two minutes of flying with the auto turret and swarm get through the bosses. The result
		// screen shows the score as earnings, marks it NEW and saves it as mission0, and next
		// returns to BuildScene at LEVEL 1.
		Run("wait 120");
		string screen = Run("show");
		Assert.Contains("[earnings] +$" + Ship_Controller.SCORE, screen);
		Assert.Contains("[NEW] NEW", screen);
		Assert.Contains("准确度:</color>", screen);
		Assert.Equal(Ship_Controller.SCORE, PlayerPrefs.GetInt("mission0"));
		Run("click next", "wait 2");
		Assert.Equal("BuildScene", Engine.scene);
		Assert.Equal(1, Game_Data.LEVEL);
	}

	[Fact]
	public void J20_Death_takes_a_life_and_at_none_game_over_restarts_a_new_game()
	{
		Fly();
		// Holding down for 25 s costs one of the 2 lives while PlayScene stays. A second death at
		// 1 life gives game over, and restart starts afresh with 2000 money, 2 lives and the
		// three-part starting ship.
		Run("hold down 25");
		Assert.Equal(1, Game_Data.LIVES);
		Assert.Equal("PlayScene", Engine.scene);
		string screen = Run("hold down 25", "show");
		Assert.Contains("[game over scores] 你的分数", screen);
		Assert.Contains("buttons: restart", screen);
		Run("click restart", "wait 2");
		Assert.Equal("BuildScene", Engine.scene);
		Assert.Equal(2000, Game_Data.MONEY);
		Assert.Equal(2, Game_Data.LIVES);
		Assert.Equal(3, Game_Data.vis_iterable.Count);
	}

	[Fact]
	public void J21_The_bars_open_on_a_scene_and_close_before_a_change_with_no_ad()
	{
		// One second after a scene loads, the transition bars are open. Advertisement.isReady() is
		// false here, so no ad is shown.
		Assert.Contains("transition bars: open", Run("load BuildScene", "wait 1", "show"));
		Assert.False(Advertisement.isReady());
	}

	[Fact]
	public void J22_Lights_blink_rings_spin_and_effects_go()
	{
		Fly("light");
		// The first live "light" has its renderer switched within 0.5 s. A silver ring's inner
		// ring turns within 0.02 s, and a HIT effect is gone within 0.6 s.
		GameObject light = Live("light")[0];
		bool on = light.GetComponent<MeshRenderer>().enabled;
		Run("wait 0.5");
		Assert.NotEqual(on, light.GetComponent<MeshRenderer>().enabled);
		GameObject ring = Object.Instantiate(Scenic_controller.scenicCtr.type_silver);
		Quaternion r = ring.GetComponent<Spin>().ring.transform.rotation;
		Run("wait 0.02");
		Assert.NotEqual(r.y, ring.GetComponent<Spin>().ring.transform.rotation.y);
		GameObject hit = Object.Instantiate(Scenic_controller.scenicCtr.HIT);
		Run("wait 0.6");
		Assert.True(hit == null);
	}

	[Fact]
	public void J23_Erasing_saved_data_brings_the_tutorials_back()
	{
		PlayerPrefs.SetInt("mission0", 40);
		// Erasing clears saved data, so mission0 and TUT_VIEWED read 0 afterwards.
		Run("load BuildScene", "erase");
		Assert.Equal(0, PlayerPrefs.GetInt("mission0"));
		Assert.Equal(0, PlayerPrefs.GetInt("TUT_VIEWED"));
	}
}

public class MobileTests : Play
{
	/// <summary>
	/// The Play constructor still resets BuildController._EXD_ to TEST_PC. The Android device
	/// reaches the game only through the Host it builds.
	/// </summary>
	public MobileTests() : base(BuildController.export_device.final_Android) { }

	[Fact]
	public void J24_The_joystick_and_on_screen_buttons_drive_the_ship_and_the_keys_do_not()
	{
		Ship_Controller ship = Fly();
		// The arrow key, set straight on Input for 0.5 s, moves nothing on this device. The
		// on-screen hold moves the ship past x = 2, the L press fires one shot, and 0.2 s of boost
		// already shows speed 0.77.
		Input.SetKey(KeyCode.LeftArrow, true);
		Run("wait 0.5");
		Input.SetKey(KeyCode.LeftArrow, false);
		Assert.Equal(0, ship.transform.position.x);
		Run("hold right 0.5", "press L");
		Assert.True(ship.transform.position.x > 2);
		Assert.Equal(1, ship.stat_shots);
		Assert.Contains("speed 0.77", Run("hold O 0.2", "show").Split("== ").Last());
	}
}
