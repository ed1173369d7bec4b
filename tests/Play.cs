// Shared setup: every test starts from a fresh game on the start in host/, with the stand-in's clock,
// saved data and random numbers set afresh.
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
	protected readonly Host host;

	protected Play(BuildController.export_device device = BuildController.export_device.TEST_PC)
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(3);
		Game_Data.LEVEL = -1; Game_Data.MONEY = 2000; Game_Data.LIVES = 2;
		Game_Data.init_parts_created = Game_Data.got_default_color = Game_Data.ads_init = false;
		Game_Data.MODEL = Game_Data.the_shield = null;
		Game_Data.vis_iterable.Clear(); Game_Data.blocks_iterable.Clear();
		Game_Data.blasters.Clear(); Game_Data.blasters_hvy.Clear(); Game_Data.blasters_bomb.Clear();
		Game_Data.thrusters_quads.Clear(); Game_Data.thrusters_particles.Clear();
		Game_Data.num_HP_gen = Game_Data.num_shield = Game_Data.num_thrusters = Game_Data.num_cannons = Game_Data.num_heavyblast = 0;
		Game_Data.HIGHSCORE_TRACK_POINTS = 0;
		Scenic_controller.PAUSED = false;
		Ship_Controller.SCORE = 0;
		BuildController._EXD_ = BuildController.export_device.TEST_PC;
		host = new Host(device);
	}

	protected string Run(params string[] lines)
	{
		StringBuilder s = new StringBuilder();
		foreach (string l in lines) s.Append(host.Run(l));
		return s.ToString();
	}

	/// <summary>Taps the screen where a world point lies.</summary>
	protected string TapAt(Vector3 p)
	{
		Vector2 s = Host.ScreenPoint(p).Value;
		return Run($"tap {s.x} {s.y}");
	}

	/// <summary>Buys a part from the parts window and taps the front face of the part at the cell behind.</summary>
	protected void BuyInFront(string part, int x, int y, int z)
	{
		if (part != "Block") Run("click parts", "click " + part, "wait 0.2");
		TapAt(new Vector3(x + 0.5f, y + 0.5f, z + 1));
	}

	/// <summary>Buys a part onto the top face of the part below.</summary>
	protected void BuyOnTop(string part, int x, int y, int z)
	{
		Run("click parts", "click " + part, "wait 0.2");
		TapAt(new Vector3(x + 0.5f, y, z + 0.5f));
	}

	protected static BuildController.part_type Cell(int x, int y, int z) => Game_Data.ship_parts[x + 5, y + 5, z + 5];

	/// <summary>A ship with a thruster and a cannon, flown into PlayScene past the tutorial.</summary>
	protected Ship_Controller Fly(params string[] extra)
	{
		PlayerPrefs.SetInt("THUMBSTICK_tutorial", 1);
		Run("load BuildScene");
		Game_Data.MONEY = 10000;
		BuyInFront("thruster", 0, 0, -2);
		BuyInFront("cannon", 0, 0, -3);
		for (int i = 0; i < extra.Length; i++)
			if (i < 2) BuyInFront(extra[i], 0, 0, -4 - i); else BuyOnTop(extra[i], 0, 0, -2 - (i - 2));
		Run("click continue", "wait 2");
		return Ship_Controller.shipCtr;
	}

	/// <summary>Clears the level of scenery and fills the next segments with blank prefabs.</summary>
	protected void Calm()
	{
		Scenic_controller sc = Scenic_controller.scenicCtr;
		GameObject blank = new GameObject("blank");
		for (int i = 0; i < 28; i++) sc.prefab_city_inner[i] = blank;
		for (int i = 0; i < 8; i++) sc.prefab_city_both[i] = blank;
		foreach (GameObject f in sc.FLOOR)
			foreach (Transform t in f.transform) if (t.name != "floor plane") Object.Destroy(t.gameObject);
		foreach (GameObject e in sc.active_enemies) Object.Destroy(e);
		Run("wait 0.02");
	}

	/// <summary>The objects of that name in play (prefabs left out).</summary>
	protected static GameObject[] Live(string name) => Engine.Objects.Where(g => g.activeInHierarchy && g.name == name).ToArray();

	protected static float Health => Ship_Controller.shipCtr.HP_bar.rectTransform.sizeDelta.x / 2;

	/// <summary>Drops a collider with the tag onto the ship, as a crash or a bullet does.</summary>
	protected void Touch(string tag)
	{
		GameObject g = new GameObject(tag, typeof(BoxCollider)) { tag = tag };
		g.transform.position = Ship_Controller.shipCtr.transform.position + new Vector3(0, -0.5f, 0);
		Run("wait 0.02");
	}
}
