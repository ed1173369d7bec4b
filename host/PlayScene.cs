// The editor's part for PlayScene: the ship, the level's scenery and pickups, the overlay and their
// blank placeholder prefabs.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public partial class Host
{
	/// <summary>
	/// Builds a spinning ring prefab: a 3x3x1 box, a child "ring" model handed to Spin, and a 0.5 s
	/// clip whose event calls "end" at its close.
	/// </summary>
	GameObject Ring(string name, string tag)
	{
		GameObject g = Prefab(name, typeof(Spin), typeof(Animation));
		g.tag = tag;
		Box(g, Vector3.zero, new Vector3(3, 3, 1));
		g.GetComponent<Spin>().ring = Model(g.transform, "ring").gameObject;
		g.GetComponent<Animation>().clip = Clip(0.5f, "end");
		return g;
	}

	/// <summary>
	/// Box and model are raised by half the height so the enemy's origin sits at its base; the
	/// building's size 6,14,6 puts their centre at y 7.
	/// </summary>
	GameObject Enemy(string name, ENEMY.entity kind, float health, int points, Vector3 size)
	{
		GameObject g = Prefab(name, typeof(ENEMY));
		g.tag = "ENEMY";
		ENEMY e = g.GetComponent<ENEMY>();
		e.ENTITY = kind; e.HEALTH = health; e.POINTS = points;
		e.model = Model(g.transform, "model", new Vector3(0, size.y / 2, 0));
		Box(g, new Vector3(0, size.y / 2, 0), size);
		return g;
	}

	/// <summary>
	/// Adds a child that carries bullet_shooter at the given local offset, firing copies of the
	/// given bullet prefab, and answers that child.
	/// </summary>
	GameObject Shooter(GameObject g, string child, GameObject bullet, Vector3 at)
	{
		GameObject s = Obj(child, g.transform, typeof(bullet_shooter));
		s.transform.localPosition = at;
		s.GetComponent<bullet_shooter>().bullet_type = bullet;
		return s;
	}

	/// <summary>
	/// A 3x1.5x3 enemy with fly_by and a gun at its origin firing at the faster rate.
	/// </summary>
	GameObject Flyer(string name, ENEMY.entity kind, float health, int points, GameObject bullet)
	{
		GameObject g = Enemy(name, kind, health, points, new Vector3(3, 1.5f, 3));
		Add<fly_by>(g);
		Shooter(g, "gun", bullet, Vector3.zero).GetComponent<bullet_shooter>().rate_ = bullet_shooter.RATE.faster;
		return g;
	}

	/// <summary>
	/// An empty prefab whose possible_coin child is raised to the given height; which item it
	/// becomes and how likely it is are left to the type and probability passed in.
	/// </summary>
	GameObject Coin(string name, possible_coin.TYPE type, possible_coin.PROBABILITY chance, float height)
	{
		GameObject g = Prefab(name);
		GameObject c = Obj("coin", g.transform, typeof(possible_coin));
		c.transform.localPosition = new Vector3(0, height, 0);
		c.GetComponent<possible_coin>().type_ = type;
		c.GetComponent<possible_coin>().probability = chance;
		return g;
	}

	/// <summary>
	/// The prefab removes itself after the given seconds through autoDestroy.
	/// </summary>
	static GameObject Effect(GameObject g, float seconds)
	{
		Add<autoDestroy>(g).seconds = seconds;
		return g;
	}

	void BuildPlay()
	{
		// Makes the next Prefab call start a fresh inactive root for this scene; the earlier root
		// was kept through DontDestroyOnLoad and stays.
		prefabs = null;
		SoundManager sm = Obj("SoundManager", null, typeof(SoundManager)).GetComponent<SoundManager>();
		sm.source = Add<AudioSource>(sm.gameObject);
		sm.music_src = Add<AudioSource>(sm.gameObject);
		// Sounds fills only the single AudioClip fields, so the clip arrays are set after it by
		// hand.
		Sounds(sm);
		sm.music_tracks = new[] { Sound("music") };
		sm.coinGet = new[] { Sound("coin 0"), Sound("coin 1"), Sound("coin 2") };
		sm.building_explode = new[] { Sound("explode 0"), Sound("explode 1") };

		// Canvas also builds the transition controller and its two bars.
		RectTransform canv = Canvas("Canvas");
		Canvas CANVAS = canv.GetComponent<Canvas>();

		// the level
		GameObject camPar = Obj("camera_par", null);
		// The camera's parent is handed to the ship controller; the camera sits 1.8 above it.
		camPar.transform.position = new Vector3(0, 0, -10.1f);
		GameObject cam = Obj("Main Camera", camPar.transform, typeof(Camera));
		cam.tag = "MainCamera";
		cam.transform.localPosition = new Vector3(0, 1.8f, 0);

		// One enemy bullet prefab shared by both flyers and the turret; it removes itself after 6
		// s.
		GameObject bullet = Prefab("enemy bullet", typeof(force_at_player));
		bullet.tag = "bad_hit";
		Box(bullet, Vector3.zero, Vector3.one * 0.8f);
		Effect(bullet, 6);

		GameObject shipObj = Obj("ship", null, typeof(Ship_Controller), typeof(ParticleSystem), typeof(Rigidbody));
		shipObj.tag = "Player";
		shipObj.GetComponent<Rigidbody>().useGravity = false;
		// Around the cockpit, so that a volley starts clear of it.
		Box(shipObj, new Vector3(0, -0.5f, 0), Vector3.one);
		Ship_Controller ship = shipObj.GetComponent<Ship_Controller>();
		ship.ship_max_position = new Vector3(14, 9, 0);
		ship.camera_par = camPar;
		ship.CANVAS = CANVAS;
		// Three health colours; the bar starts at HP_full further down.
		ship.HP_full = Color.green; ship.HP_med = new Color(1, 0.8f, 0); ship.HP_low = Color.red;
		// All three bolts have a 6-long box starting forward of the ship at z 4; only the width
		// grows: 0.4, 0.8, 1.
		ship.type_blasterBolt = Prefab("bolt");
		Box(ship.type_blasterBolt, new Vector3(0, 0, 4), new Vector3(0.4f, 0.4f, 6));
		ship.type_heavyBolt = Prefab("heavy bolt");
		Box(ship.type_heavyBolt, new Vector3(0, 0, 4), new Vector3(0.8f, 0.8f, 6));
		ship.type_bomb = Prefab("bomb bolt");
		Box(ship.type_bomb, new Vector3(0, 0, 4), new Vector3(1, 1, 6));

		Scenic_controller sc = Obj("Scenic_controller", null, typeof(Scenic_controller)).GetComponent<Scenic_controller>();
		sc.ship = shipObj;
		// Silver and gold rings carry the tags RING and gRing, by which ShowPlay lists them ahead
		// of the ship.
		sc.type_silver = Ring("silver ring", "RING");
		sc.type_gold = Ring("gold ring", "gRing");
		sc.type_silver_space = Ring("silver ring (space)", "RING");
		sc.type_gold_space = Ring("gold ring (space)", "gRing");
		// The plain UFO is an enemy with 3 health worth 20 points; the fly-by one is a boss with 5
		// health worth 50.
		sc.type_UFO = Flyer("UFO", ENEMY.entity.enemy, 3, 20, bullet);
		sc.type_UFO_flyby = Flyer("UFO_flyby", ENEMY.entity.boss, 5, 50, bullet);
		sc.HIT = Effect(Prefab("HIT"), 0.5f);
		sc.EXPLOSION = Effect(Prefab("EXPLOSION"), 1.5f);
		sc.HIT_bomb = Effect(Prefab("HIT_bomb"), 1);
		// Two floor segments 150 apart along z, each with its own plane model.
		sc.FLOOR = new GameObject[2];
		sc.FLOOR_planes = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			sc.FLOOR[i] = Obj("floor segment " + i, null);
			sc.FLOOR[i].transform.position = new Vector3(0, -10, 150 * i);
			sc.FLOOR_planes[i] = Model(sc.FLOOR[i].transform, "floor plane").gameObject;
		}
		sc.backdrop = Obj("backdrop", null, typeof(MeshRenderer));
		sc.snow = Obj("snow", null, typeof(ParticleSystem));
		sc.snow.SetActive(false);
		// The theme order here is the order ShowPlay reads through LEVEL % 4, so index 1 is space,
		// whose fog is black; all three arrays hold four entries in this order.
		string[] themes = { "bay", "space", "snow", "city" };
		sc.floor_textures = Array.ConvertAll(themes, t => Mat(t + " floor", Color.white));
		sc.backdrop_textures = Array.ConvertAll(themes, t => Mat(t + " backdrop", Color.white));
		sc.fog_color = new[] { new Color(0.6f, 0.8f, 0.9f), Color.black, new Color(0.9f, 0.9f, 1), new Color(0.5f, 0.4f, 0.4f) };

		// A 6x14x6 building with 4 health, worth 10 points.
		GameObject building = Enemy("building", ENEMY.entity.building, 4, 10, new Vector3(6, 14, 6));
		GameObject arch = Coin("ring arch", possible_coin.TYPE.silver_coin, possible_coin.PROBABILITY.high, 10);
		GameObject post = Coin("ring post", possible_coin.TYPE.silver_coin, possible_coin.PROBABILITY.half, 8);
		GameObject ufoSpot = Coin("UFO spot", possible_coin.TYPE.UFO, possible_coin.PROBABILITY.half, 10);
		GameObject turret = Enemy("turret", ENEMY.entity.enemy, 3, 15, new Vector3(3, 3, 3));
		// The turret's shooting head sits at height 3 and also carries turret_head.
		Shooter(turret, "head", bullet, new Vector3(0, 3, 0)).AddComponent<turret_head>();
		// The health prefab is an empty root whose child pickup sits at height 10, tagged HEALTH,
		// with its own spin and 0.5 s clip.
		GameObject health = Prefab("health");
		GameObject pickup = Obj("health pickup", health.transform, typeof(Spin), typeof(Animation));
		pickup.tag = "HEALTH";
		pickup.transform.localPosition = new Vector3(0, 10, 0);
		Box(pickup, Vector3.zero, Vector3.one * 2);
		pickup.GetComponent<Spin>().ring = Model(pickup.transform).gameObject;
		pickup.GetComponent<Animation>().clip = Clip(0.5f, "end");
		GameObject rock = Prefab("asteroid", typeof(asteroid), typeof(Rigidbody));
		rock.GetComponent<asteroid>().spin = 1;
		rock.GetComponent<Rigidbody>().useGravity = false;
		Box(rock, Vector3.zero, Vector3.one * 4);
		Model(rock.transform);
		// Each theme's palette has seven entries; arch appears twice in the ground one and rock
		// twice in the space one.
		GameObject[] ground = { building, arch, post, ufoSpot, turret, health, arch };
		GameObject[] space = { rock, arch, post, ufoSpot, turret, health, rock };
		// 28 = 4 themes × 7; theme t fills slots t*7 to t*7+6, so theme 1 (space) gets slots 7 to
		// 13 from the space palette, and in the two-per-theme array it gets rock and UFO spot
		// where the others get building and arch.
		sc.prefab_city_inner = new GameObject[28];
		sc.prefab_city_both = new GameObject[8];
		for (int t = 0; t < 4; t++)
		{
			Array.Copy(t == 1 ? space : ground, 0, sc.prefab_city_inner, t * 7, 7);
			sc.prefab_city_both[t * 2] = t == 1 ? rock : building;
			sc.prefab_city_both[t * 2 + 1] = t == 1 ? ufoSpot : arch;
		}

		// the overlay
		canvas_repositioner_b cr = Obj("canvas_repositioner_b", null, typeof(canvas_repositioner_b)).GetComponent<canvas_repositioner_b>();
		cr.canv = canv;
		cr.healthbar = UI("healthbar", canv, 220, 30).gameObject;
		// The bar is 200 wide inside a 220-wide frame; ShowPlay prints sizeDelta.x / 2 as a
		// percentage, so a full bar reads 100%.
		ship.HP_bar = UI("HP bar", cr.healthbar.transform, 200, 20, typeof(Image)).GetComponent<Image>();
		ship.HP_bar.color = ship.HP_full;
		ship.score_text = Label("score", canv, "");
		// Groups made at alpha 0 exist but count as unseen until a script raises their alpha.
		ship.HP_low_flash = Group("low health flash", canv, 0);
		ship.hit_flash = Group("hit flash", canv, 0);
		ship.hit_splash = UI("hit splash", ship.hit_flash.transform, 1280, 720, typeof(Image)).GetComponent<Image>();
		ship.point_gain_flash = Group("point gain flash", canv, 0);
		GameObject gain = Prefab("point gain", typeof(RectTransform), typeof(Text), typeof(CanvasGroup), typeof(pointGain));
		// The point-gain prefab's pointGain is given its own CanvasGroup.
		gain.GetComponent<pointGain>().C = gain.GetComponent<CanvasGroup>();
		ship.prefab_point_gain = gain;

		cr.mission_bar = UI("mission bar", canv, 1280, 120).gameObject;
		// A y scale of 0 collapses the bar, and Seen multiplies by y scale, so its text counts as
		// unseen until it is scaled up.
		cr.mission_bar.transform.localScale = new Vector3(1, 0, 1);
		cr.mission_text = Label("mission text", cr.mission_bar.transform, "");
		cr.UI_ = Group("play buttons", canv, 0);
		// Only Fire and Bomb are kept in fields; Boost gets no field, and Bomb starts hidden,
		// which ShowPlay reports as "hidden".
		cr.shootButton = UI("Fire", cr.UI_.transform, 120, 120, typeof(Image)).gameObject;
		UI("Boost", cr.UI_.transform, 120, 120, typeof(Image));
		cr.bombButton = UI("Bomb", cr.UI_.transform, 120, 120, typeof(Image)).GetComponent<Image>();
		cr.bombButton.gameObject.SetActive(false);
		cr.joystick = UI("joystick", cr.UI_.transform, 200, 200).gameObject;
		// The knob carries the Joystick that Hold finds and pushes on mobile devices.
		cr.mobileJoystick = UI("knob", cr.joystick.transform, 80, 80, typeof(Image), typeof(Joystick)).GetComponent<Joystick>();

		sc.tutorial = UI("tutorial", canv, 1280, 720).gameObject;
		Label("tutorial text", sc.tutorial.transform, "steer with the joystick");
		sc.tutorial_joystick_img = UI("tutorial joystick", sc.tutorial.transform, 80, 80, typeof(Image)).GetComponent<Image>();
		sc.tutorial_joystick_positions = new Transform[4];
		// The four tutorial joystick positions lie 60 pixels left, right, up and down of the
		// centre.
		Vector3[] at = { new Vector3(-60, 0, 0), new Vector3(60, 0, 0), new Vector3(0, 60, 0), new Vector3(0, -60, 0) };
		for (int i = 0; i < 4; i++)
		{
			sc.tutorial_joystick_positions[i] = UI("joystick position " + i, sc.tutorial.transform);
			sc.tutorial_joystick_positions[i].localPosition = at[i];
		}
		// Registered as "tutorial_ok", so "click tutorial_ok" calls the scenic controller's
		// tutorial_ok_pressed.
		cr.tutorial_ok = Btn("tutorial_ok", sc.tutorial.transform, sc.tutorial_ok_pressed).gameObject;
		sc.tutorial.SetActive(false);

		// Unlike the other groups, the results group starts inactive as well as transparent.
		cr.SPLASH_ = Group("results", canv, 0, false);
		cr.scores_parent = UI("scores", cr.SPLASH_.transform, 600, 300).gameObject;
		cr.text_mission_n = Label("mission score label", cr.scores_parent.transform, "");
		cr.text_score = Label("earnings", cr.scores_parent.transform, "");
		cr.text_highscore = Label("mission high score", cr.scores_parent.transform, "");
		cr.NEW_HIGHSCORE = Label("NEW", cr.scores_parent.transform, "NEW").gameObject;
		cr.NEW_HIGHSCORE.SetActive(false);
		cr.earnings_halo = UI("earnings halo", cr.scores_parent.transform).gameObject;
		cr.earnings_halo.SetActive(false);
		cr.highscore_halo = UI("high score halo", cr.scores_parent.transform).gameObject;
		cr.highscore_halo.SetActive(false);
		cr.text_splash = Group("score splash", cr.scores_parent.transform, 0);
		cr.on_highscore = new Color(1, 1, 0);
		cr.the_rest = Group("stats panel", cr.SPLASH_.transform, 0);
		cr.review_parent = UI("review", cr.the_rest.transform, 500, 400).gameObject;
		cr.stats = Label("stats", cr.review_parent.transform, "");
		cr.stats2 = Label("stats shadow", cr.review_parent.transform, "");
		cr.NEXT_MISSION = UI("next mission", cr.the_rest.transform, 400, 60).gameObject;
		cr.button_next = Btn("next", cr.NEXT_MISSION.transform, cr.NEXT_MISSION_PRESSED);
		cr.button_skip = Btn("skip", cr.NEXT_MISSION.transform, cr.SKIP_PRESSED);
		// Next and skip start non-interactable, so clicking them prints "doesn't respond" until a
		// script enables them; restart below starts the same way.
		cr.button_next.interactable = cr.button_skip.interactable = false;

		cr.death_splash_par = UI("death splash", canv, 1280, 720).gameObject;
		cr.death_splash_par.SetActive(false);
		cr.black = Group("black", canv, 0);
		cr.DEATH = Group("death", canv, 0);
		Label("death text", cr.DEATH.transform, "destroyed");
		cr.LIVES = Group("lives", canv, 0);
		cr.text_lives = Label("lives", cr.LIVES.transform, "");
		cr.text_lives_o = Add<Outline>(cr.text_lives.gameObject);
		cr.gameover = Group("game over", canv, 0);
		Label("game over text", cr.gameover.transform, "game over");
		cr.gameover_highscore = Label("game over scores", cr.gameover.transform, "");
		cr.restart_button = UI("restart", cr.gameover.transform, 200, 60).gameObject;
		cr.button_restart = Btn("restart", cr.restart_button.transform, cr.RESTART_PRESSED);
		cr.button_restart.interactable = false;
	}
}
