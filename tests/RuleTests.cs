// The rules, branches and error paths that the jobs rest on, related cases grouped.
using System.Linq;
using UnityEngine;
using Xunit;
using part = BuildController.part_type;

public class BuildRuleTests : Play
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each one starts from the fresh game Play sets
	/// up, loaded into BuildScene.
	/// </summary>
	public BuildRuleTests() { Run("load BuildScene"); }

	[Fact]
	public void Part_costs()
	{
		// These are the costs by part_type index, from 0 to 14.
		int[] costs = { 0, 170, 510, 510, 20, 510, 1, 1, 0, 1, 0, 600, 600, 600, 600 };
		for (int i = 0; i < costs.Length; i++) Assert.Equal(costs[i], BuildController.get_part_cost((part)i));
	}

	[Fact]
	public void SetPart_refuses_cells_off_the_grid_the_centre_and_taken_ones()
	{
		BuildController bc = BuildController.buildCtr;
		// 5.5 lands in cell 5, index 10 under Cell's offset of 5, while -5.5 is refused, so the
		// count goes from 3 to 4. The voidBlock at (0,1,-1) stays, none cannot clear the centre
		// block, and the cockpit cell refuses the cannon.
		bc.SetPart(new Vector3(5.5f, 0, 0), part.Block, false, Vector3.up);
		bc.SetPart(new Vector3(-5.5f, 0, 0), part.Block, false, Vector3.up);
		bc.SetPart(new Vector3(0, 1, -1), part.Block, false, Vector3.up);
		bc.SetPart(new Vector3(0, 0, 0), part.none, false, Vector3.up);
		bc.SetPart(new Vector3(0, 1, 0), part.cannon, false, Vector3.up);
		Assert.Equal(part.Block, Cell(5, 0, 0));
		Assert.Equal(part.voidBlock, Cell(0, 1, -1));
		Assert.Equal(part.Block, Cell(0, 0, 0));
		Assert.Equal(part.COCKPIT, Cell(0, 1, 0));
		Assert.Equal(4, Game_Data.vis_iterable.Count);
		Assert.Equal(0, Game_Data.num_cannons);
	}

	[Fact]
	public void Counters_and_lists_follow_each_add_and_delete()
	{
		BuildController bc = BuildController.buildCtr;
		part[] parts = { part.cannon, part.cannon1, part.cannon2, part.thruster1, part.SHIELD, part.HP_gen, part.auto_turret };
		// Seven parts are placed in a row at y = -2, x from -3 to 3. Each of the six counters
		// reaches 1, with the bomb part counted by blasters_bomb.
		for (int i = 0; i < parts.Length; i++) bc.SetPart(new Vector3(i - 3, -2, 0), parts[i], false, Vector3.up);
		Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, new[] { Game_Data.num_cannons, Game_Data.num_heavyblast, Game_Data.blasters_bomb.Count, Game_Data.num_thrusters, Game_Data.num_shield, Game_Data.num_HP_gen });
		Assert.Single(Game_Data.thrusters_quads);
		// The shield loop is started by hand so the delete pass can be seen to stop it. Afterwards
		// the ship is back to 3 parts, and most_recently_deleted holds the last part deleted, the
		// auto turret.
		SoundManagerB.soundManager.looping_shield.Play();
		for (int i = 0; i < parts.Length; i++) bc.SetPart(new Vector3(i - 3, -2, 0), part.none, false, Vector3.up);
		Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, new[] { Game_Data.num_cannons, Game_Data.num_heavyblast, Game_Data.blasters_bomb.Count, Game_Data.num_thrusters, Game_Data.num_shield, Game_Data.num_HP_gen });
		Assert.Empty(Game_Data.blasters.Concat(Game_Data.blasters_hvy).Concat(Game_Data.thrusters_quads));
		Assert.Equal(3, Game_Data.vis_iterable.Count);
		Assert.False(SoundManagerB.soundManager.looping_shield.isPlaying);
		Assert.Equal(part.auto_turret, bc.most_recently_deleted);
	}

	[Fact]
	public void Weird_tap_builds_on_the_nearest_free_cell_facing_its_block_and_ignores_far_taps()
	{
		BuildController bc = BuildController.buildCtr;
		bc.place_special = (int)part.fin;
		// A ray along +z at x = 4.5 meets no block, so nothing is built. At x = 1.5 the fin lands
		// in (1,0,-1), beside the block at (0,0,-1). Its object sits at (1,1,-1) with its right
		// axis pointing down, it costs 1, and the choice falls back to Block.
		bc.weird_tap(new Ray(new Vector3(4.5f, 0.5f, -8), Vector3.forward));
		Assert.Equal(2000, Game_Data.MONEY);
		bc.weird_tap(new Ray(new Vector3(1.5f, 0.5f, -8), Vector3.forward));
		Assert.Equal(part.fin, Cell(1, 0, -1));
		// vis[6,5,4] is cell (1,0,-1) under the same offset of 5 that Cell uses.
		Transform fin = Game_Data.vis[6, 5, 4].transform;
		Assert.Equal(new Vector3(1, 1, -1), fin.position);
		Assert.Equal(Vector3.down, fin.rotation * Vector3.right);
		Assert.Equal(1999, Game_Data.MONEY);
		Assert.Equal((int)part.Block, bc.place_special);
	}

	[Fact]
	public void A_tap_that_misses_with_delete_selected_does_nothing()
	{
		// In delete mode, a tap that hits no part removes nothing and refunds nothing.
		Run("click delete", "tap 760 360");
		Assert.Equal(3, Game_Data.vis_iterable.Count);
		Assert.Equal(2000, Game_Data.MONEY);
	}

	[Fact]
	public void A_part_dearer_than_the_money_can_still_be_placed_and_takes_the_money_below_zero()
	{
		// Affordability is checked when the part is chosen at 600, not when it is placed. With 10
		// left the shield still goes in for 600, leaving -590. The choice then falls back to
		// Block, so the next tap at -590 buys nothing, as J03's tap at 0 did.
		Game_Data.MONEY = 600;
		Run("click parts", "click SHIELD", "wait 0.2");
		Game_Data.MONEY = 10;
		TapAt(new Vector3(0.5f, 0.5f, -1));
		Assert.Equal(-590, Game_Data.MONEY);
		TapAt(new Vector3(0.5f, 0.5f, -2));
		Assert.Equal(-590, Game_Data.MONEY);
	}
}

public class PlayRuleTests : Play
{
	[Fact]
	public void Level_0_halves_a_hit_health_pickups_heal_nothing_and_HP_gen_heals()
	{
		Fly("HP_gen");
		// Calm clears the scenery and enemies so only the dropped colliders reach the ship. At
		// level 0 a crash costs 21 × 0.5 = 10.5, a HEALTH pickup adds nothing, and the HP_gen
		// restores 2 over the next 2 s.
		Calm();
		Touch("Untagged");
		Assert.Equal(100 - 10.5f, Health, 3);
		Touch("HEALTH");
		Assert.Equal(100 - 10.5f, Health, 3);
		Run("wait 2");
		Assert.Equal(100 - 10.5f + 2, Health, 3);
	}

	[Fact]
	public void The_health_bar_changes_colour_and_flashes_below_30()
	{
		Ship_Controller ship = Fly();
		Game_Data.LEVEL = 36;
		// At LEVEL 36 one crash turns the bar to its medium colour and a second, 1 s later, to its
		// low colour. Half a second after that the low-health flash is visible.
		Touch("Untagged");
		Assert.Equal(ship.HP_med, ship.HP_bar.color);
		Run("wait 1");
		Touch("Untagged");
		Assert.Equal(ship.HP_low, ship.HP_bar.color);
		Run("wait 0.5");
		Assert.True(ship.HP_low_flash.alpha > 0);
	}

	[Fact]
	public void A_used_shield_point_is_repaired_after_14_s()
	{
		Fly("SHIELD");
		Calm();
		// At level 0 the shield takes the first bad_hit, and the second, 1 s later, costs 5 × 0.5
		// = 2.5. Fourteen seconds on, the shield point is back, so a third bad_hit costs nothing.
		Touch("bad_hit");
		Run("wait 1");
		Touch("bad_hit");
		Assert.Equal(100 - 2.5f, Health, 3);
		Run("wait 14");
		Touch("bad_hit");
		Assert.Equal(100 - 2.5f, Health, 3);
	}

	[Fact]
	public void Space_has_no_floor_check()
	{
		Fly();
		// LEVEL 1 is space (see J11), so holding down stops at exactly y = -9 with no loss of
		// health.
		Game_Data.LEVEL = 1;
		Run("hold down 3");
		Assert.Equal(-9, Ship_Controller.shipCtr.transform.position.y);
		Assert.Equal(100, Health);
	}

	[Fact]
	public void The_early_bullet_bonus_goes_to_plain_enemies_before_level_3_only()
	{
		Ship_Controller ship = Fly();
		// At LEVEL 3 the plain UFO gets no bonus, and the base 0.57 is scaled by 1 − 3 / 36 × 0.85
		// ≈ 0.929, about 0.53 damage. Back at level 0 the flyby boss takes the bare 0.57, without
		// the 2 a plain UFO got in J13.
		Game_Data.LEVEL = 3;
		ENEMY ufo = Object.Instantiate(Scenic_controller.scenicCtr.type_UFO).GetComponent<ENEMY>();
		ufo.transform.position = Game_Data.blasters[0].transform.position + new Vector3(0, -0.75f, 25);
		Run("press L", "wait 0.1");
		Assert.Equal(3 - 0.57f * (1 - 3 / 36f * 0.85f), ufo.HEALTH, 3);
		Game_Data.LEVEL = 0;
		Object.Destroy(ufo.gameObject);
		ENEMY boss = Object.Instantiate(Scenic_controller.scenicCtr.type_UFO_flyby).GetComponent<ENEMY>();
		boss.transform.position = Game_Data.blasters[0].transform.position + new Vector3(0, -0.75f, 25);
		Run("press L", "wait 0.1");
		Assert.Equal(5 - 0.57f, boss.HEALTH, 3);
	}

	[Fact]
	public void Enemies_take_less_damage_with_level_and_buildings_count_as_buildings()
	{
		Ship_Controller ship = Fly();
		// At LEVEL 18 the scale is 1 − 18 / 36 × 0.85 = 0.575, so HIT(2, true) takes 1.15. The
		// building prefab carries an ENEMY too; after its hit for 4 it counts as a building,
		// scores 14 and leaves active_enemies.
		Game_Data.LEVEL = 18;
		ENEMY ufo = Object.Instantiate(Scenic_controller.scenicCtr.type_UFO).GetComponent<ENEMY>();
		GameObject building = Scenic_controller.scenicCtr.prefab_city_inner[0];
		ENEMY house = Object.Instantiate(building).GetComponent<ENEMY>();
		Run("wait 0.02");
		ufo.HIT(2, true);
		house.HIT(4, false);
		Assert.Equal(3 - 1.15f, ufo.HEALTH, 3);
		Assert.Equal(1, ship.stat_hits);
		Run("wait 0.02");
		Assert.Equal(1, ship.stat_building);
		Assert.Equal(14, Ship_Controller.SCORE);
		Assert.DoesNotContain(house.gameObject, Scenic_controller.scenicCtr.active_enemies);
	}

	[Fact]
	public void A_bomb_press_during_the_cooldown_fires_nothing()
	{
		Ship_Controller ship = Fly("cannon2");
		// The second press, 1 s in, falls inside the 5 s cooldown and fires nothing. A press 5 s
		// after the first fires again, so there are two shots in all.
		Run("press P", "wait 1", "press P");
		Assert.Equal(1, ship.stat_shots);
		Run("wait 4", "press P");
		Assert.Equal(2, ship.stat_shots);
	}

	[Fact]
	public void Coins_appear_by_their_chance_in_the_level_s_kind_and_not_once_the_bosses_come()
	{
		Fly();
		Scenic_controller sc = Scenic_controller.scenicCtr;
		GameObject high = sc.prefab_city_inner[1], half = sc.prefab_city_inner[2], ufo = sc.prefab_city_inner[3];
		// ToList makes all n copies before the first wait. Each later step waits 0.02 s, then
		// reads the name of the first child of a copy's first child, or "" when there is none.
		// Counts are checked as ranges because they come from the random seed Play sets.
		string[] Spawn(GameObject prefab, int n) => Enumerable.Range(0, n).Select(_ => Object.Instantiate(prefab))
			.ToList().Select(g => { Run("wait 0.02"); return g.transform.GetChild(0); })
			.Select(c => c.childCount == 0 ? "" : c.GetChild(0).name).ToArray();
		// Of 100 copies of the second inner prefab, 58 to 82 carry a ring and 6 to 25 a gold one.
		// The third prefab gives 20 to 50, and the fourth only ever a UFO. At LEVEL 5 the names
		// end in "(space)", and with allow_coins off nothing appears.
		string[] rings = Spawn(high, 100);
		Assert.InRange(rings.Count(r => r != ""), 58, 82);
		Assert.InRange(rings.Count(r => r == "gold ring"), 6, 25);
		Assert.InRange(Spawn(half, 100).Count(r => r != ""), 20, 50);
		Assert.All(Spawn(ufo, 20).Where(r => r != ""), r => Assert.Equal("UFO", r));
		Game_Data.LEVEL = 5;
		Assert.All(Spawn(high, 20).Where(r => r != ""), r => Assert.EndsWith("(space)", r));
		sc.allow_coins = false;
		Assert.All(Spawn(high, 20), r => Assert.Equal("", r));
	}

	[Fact]
	public void The_bosses_come_after_BIG_segments_in_a_number_set_by_the_level()
	{
		Fly();
		Calm();
		Game_Data.LEVEL = 4;
		// With Calm and LEVEL 4, no flyby boss is out after 76 s and every floor segment still
		// holds at least 7 children. Three seconds later four bosses are out, one segment holds
		// exactly 5 children, and coins are switched off.
		Run("wait 76");
		Assert.Empty(Live("UFO_flyby"));
		Assert.DoesNotContain(Scenic_controller.scenicCtr.FLOOR, f => f.transform.childCount < 7);
		Run("wait 3");
		Assert.Equal(4, Live("UFO_flyby").Length);
		Assert.Contains(Scenic_controller.scenicCtr.FLOOR, f => f.transform.childCount == 5);
		Assert.False(Scenic_controller.scenicCtr.allow_coins);
	}

	[Fact]
	public void Accuracy_is_capped_at_100_and_an_unbeaten_high_score_stays()
	{
		Ship_Controller ship = Fly();
		PlayerPrefs.SetInt("mission0", 5000);
		// get_points(50) ends as 70 money, as get_points(30) ends as a score of 42 in the next
		// test, 1.4 times the points each time. Level_Complete runs twice but pays once: 10000 −
		// 170 − 20 + 70. Ten hits on five shots show as 100%, and the unbeaten 5000 stays with no
		// NEW mark.
		ship.get_points(50);
		ship.stat_shots = 5;
		ship.stat_hits = 10;
		canvas_repositioner_b.canv_repo.Level_Complete();
		canvas_repositioner_b.canv_repo.Level_Complete();
		string screen = Run("wait 8", "show");
		Assert.Equal(10000 - 170 - 20 + 70, Game_Data.MONEY);
		Assert.Contains("准确度:</color>100%", screen);
		Assert.DoesNotContain("[NEW]", screen);
		Assert.Equal(5000, PlayerPrefs.GetInt("mission0"));
	}

	[Fact]
	public void A_dead_ship_cannot_complete_the_level_and_the_best_score_stays_unless_beaten()
	{
		Fly();
		// With one life left, a 20 s hold down kills the ship, and Level_Complete then leaves
		// COMPLETE false. The game-over text shows the 42 from get_points(30) and keeps the saved
		// best of 80.
		Game_Data.LIVES = 1;
		PlayerPrefs.SetInt("highscore", 80);
		Ship_Controller.shipCtr.get_points(30);
		Run("hold down 20");
		canvas_repositioner_b.canv_repo.Level_Complete();
		Assert.False(canvas_repositioner_b.canv_repo.COMPLETE);
		Run("wait 5");
		Assert.Equal("你的分数 : <color=#ffffff>42</color>\n<color=#ffff00>你的最高分 :</color> <color=#ffffff>80</color>", canvas_repositioner_b.canv_repo.gameover_highscore.text);
		Assert.Equal(80, PlayerPrefs.GetInt("highscore"));
	}

	[Fact]
	public void Turrets_track_and_fire_homing_bullets_UFOs_fly_and_asteroids_spin()
	{
		Ship_Controller ship = Fly();
		Scenic_controller sc = Scenic_controller.scenicCtr;
		GameObject turret = Object.Instantiate(sc.prefab_city_inner[4]);
		// The turret sits 60 ahead, 10 aside and 10 below, and within 0.04 s its head points at
		// the ship (dot above 0.99). The asteroid's angular speed is 1, the UFO placed on the ship
		// has moved over 1 unit ahead, and enemy bullets are out within 4 s more.
		turret.transform.position = ship.transform.position + new Vector3(10, -10, 60);
		GameObject rock = Object.Instantiate(sc.prefab_city_inner[7]);
		GameObject ufo = Object.Instantiate(sc.type_UFO);
		ufo.transform.position = ship.transform.position;
		Run("wait 0.04");
		Transform head = turret.transform.Find("head");
		Assert.True(Vector3.Dot(head.forward, (ship.transform.position - head.position).normalized) > 0.99f);
		Assert.Equal(1, rock.GetComponent<Rigidbody>().angularVelocity.magnitude, 3);
		Assert.True(ufo.transform.position.z > ship.transform.position.z + 1);
		Run("wait 4");
		Assert.NotEmpty(Live("enemy bullet"));
	}

	[Fact]
	public void The_swarm_node_flies_home_once_its_target_is_gone_and_the_turret_keeps_to_100()
	{
		Fly("auto_turret", "swarm");
		Calm();
		ENEMY far = Object.Instantiate(Scenic_controller.scenicCtr.type_UFO).GetComponent<ENEMY>();
		// An enemy 400 ahead is left untouched for 4 s. One 30 ahead is gone within 8 s, after
		// which the node is home: spinning_node_A shows and no "swarm node" is live.
		far.transform.position = Ship_Controller.shipCtr.transform.position + new Vector3(0, 0, 400);
		Run("wait 4");
		Assert.Equal(3, far.HEALTH);
		Object.Destroy(far.gameObject);
		ENEMY near = Object.Instantiate(Scenic_controller.scenicCtr.type_UFO).GetComponent<ENEMY>();
		near.transform.position = Ship_Controller.shipCtr.transform.position + new Vector3(0, 5, 30);
		Run("wait 8");
		Assert.True(near == null);
		swarmer sw = Live("swarm")[0].GetComponent<swarmer>();
		Assert.True(sw.spinning_node_A.activeSelf);
		Assert.Empty(Live("swarm node"));
	}
}
