// `show`: the screen as text, read from the scene's objects as the scripts left them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public partial class Host
{
	/// <summary>
	/// At most two decimals, invariant culture: 2 gives "2", 1.5 gives "1.5", 0.333 gives "0.33".
	/// </summary>
	static string N(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);

	/// <summary>How opaque the object is on screen: its canvas groups' alphas times its height scale; 0 when inactive.</summary>
	static float Seen(GameObject g)
	{
		if (!g.activeInHierarchy) return 0;
		float a = 1;
		// Walks from the object up to the root; a text at scale 1 under a group at alpha 0.5 whose
		// parent has y scale 0.5 gives 0.25.
		for (Transform t = g.transform; t != null; t = t.parent)
		{
			CanvasGroup c = t.GetComponent<CanvasGroup>();
			if (c != null) a *= c.alpha;
			a *= Math.Abs(t.localScale.y);
		}
		return a;
	}

	/// <summary>Where a world point lies on the screen of the main camera, in pixels from the bottom left.</summary>
	public static Vector2? ScreenPoint(Vector3 p)
	{
		Camera cam = Camera.main;
		// The point moved into the camera's own axes, with z the depth in front of the camera.
		Vector3 d = Quaternion.Inverse(cam.transform.rotation) * (p - cam.transform.position);
		// A point on or behind a plane 0.01 in front of the camera has no screen position;
		// ShowBuild prints such a part as behind the camera.
		if (d.z <= 0.01f) return null;
		// h is the tangent of half the vertical field of view and a the width-to-height ratio; a
		// point straight ahead lands at (1280/2, 720/2) on a 1280x720 screen.
		float h = (float)Math.Tan(cam.fieldOfView * Math.PI / 360), a = (float)Screen.width / Screen.height;
		return new Vector2((d.x / (d.z * h * a) + 1) / 2 * Screen.width, (d.y / (d.z * h) + 1) / 2 * Screen.height);
	}

	string Show()
	{
		StringBuilder s = new StringBuilder();
		s.AppendLine("== " + Engine.scene + " ==  time " + N(Time.time) + " s");
		GameObject upper = Engine.Objects.FirstOrDefault(g => g.name == "transition bar upper");
		if (upper != null)
		{
			// The bar's offset as a share of half the 720-pixel height: above 0.95 is open, below
			// 0.05 closed; an offset of 180 reads "moving (50% open)".
			float y = Math.Abs(upper.transform.localPosition.y) / 360;
			s.AppendLine("transition bars: " + (y > 0.95f ? "open" : y < 0.05f ? "closed" : "moving (" + N(y * 100) + "% open)"));
		}
		// Only texts that aren't empty and are more than 5% visible are printed; the alpha is
		// added under 0.95, and later lines of a text are indented.
		foreach (Text t in Engine.Objects.Select(g => g.GetComponent<Text>()).Where(t => t != null && t.text != ""))
		{
			float a = Seen(t.gameObject);
			if (a > 0.05f) s.AppendLine("  [" + t.gameObject.name + "] " + t.text.Replace("\n", "\n    ") + (a < 0.95f ? "   (alpha " + N(a) + ")" : ""));
		}
		// Lists only buttons that exist, are active in the hierarchy and are interactable.
		s.AppendLine("buttons: " + string.Join(" ", buttons.Where(b => b.Value.button != null && b.Value.button.gameObject.activeInHierarchy && b.Value.button.interactable).Select(b => b.Key)));
		if (Engine.scene == "BuildScene" && BuildController.buildCtr != null) ShowBuild(s);
		if (Engine.scene == "PlayScene" && Ship_Controller.shipCtr != null) ShowPlay(s);
		return s.ToString();
	}

	void ShowBuild(StringBuilder s)
	{
		BuildController bc = BuildController.buildCtr;
		Button_Ctr ui = Button_Ctr.buttonCtr;
		s.AppendLine("money " + Game_Data.MONEY + ", selected button " + ui.buttonSelected + ", next part " + (BuildController.part_type)bc.place_special +
			", colour " + Game_Data.build_color + ", thrust loop " + (SoundManagerB.soundManager.looping_thrust.isPlaying ? "on" : "off") +
			", shield loop " + (SoundManagerB.soundManager.looping_shield.isPlaying ? "on" : "off"));
		s.AppendLine("camera at " + bc.transform.position + ", view turned " + N(bc.tutorial_rotate_amount));
		if (ui.miscWindow.activeSelf)
			s.AppendLine("parts window, greyed out: " + string.Join(" ", Enumerable.Range(0, bc.part_types.Length).Where(i => bc.part_buttons[i].color.r < 0.9f).Select(i => bc.part_types[i])));
		s.AppendLine("block colours: " + string.Join(" ", Game_Data.blocks_iterable.Select(b => b.transform.Find("model").GetComponent<Renderer>().material.color).Distinct()));
		s.AppendLine("parts (type, cell, screen x y of its centre):");
		// The build grid is 11 cells each way; cell x is printed as x - 5 and centred at x - 4.5,
		// so cell 5 prints as 0 with its centre at 0.5.
		for (int x = 0; x < 11; x++)
			for (int y = 0; y < 11; y++)
				for (int z = 0; z < 11; z++)
				{
					if (Game_Data.vis[x, y, z] == null) continue;
					Vector3 c = new Vector3(x - 4.5f, y - 4.5f, z - 4.5f);
					Vector2? p = ScreenPoint(c);
					s.AppendLine("  " + Game_Data.ship_parts[x, y, z] + " (" + (x - 5) + "," + (y - 5) + "," + (z - 5) + ")" +
						(p.HasValue ? " at " + N(Mathf.Floor(p.Value.x)) + " " + N(Mathf.Floor(p.Value.y)) : " behind the camera"));
				}
	}

	void ShowPlay(StringBuilder s)
	{
		Ship_Controller ship = Ship_Controller.shipCtr;
		// The same index into the four themes that BuildPlay set up.
		int theme = Game_Data.LEVEL % 4;
		Scenic_controller sc = Scenic_controller.scenicCtr;
		Renderer plane = sc.FLOOR_planes[0].GetComponent<Renderer>();
		s.AppendLine("level " + Game_Data.LEVEL + ": floor " + plane.sharedMaterial?.name + (plane.enabled ? "" : " (hidden)") + ", fog " + RenderSettings.fogColor +
			", backdrop " + sc.backdrop.GetComponent<Renderer>().sharedMaterial?.name + ", snow " + (sc.snow.activeSelf ? "on" : "off") + (Scenic_controller.PAUSED ? ", PAUSED" : ""));
		// The health percentage is the bar width halved, as a full bar is 200 wide.
		Image bar = ship.HP_bar, bomb = canvas_repositioner_b.canv_repo.bombButton;
		s.AppendLine("ship at " + ship.transform.position + (ship.DEAD ? " DEAD" : "") + ", speed " + N(Ship_Controller.FLY_SPEED) +
			", health bar " + N(bar.rectTransform.sizeDelta.x / 2) + "% " + bar.color + ", shield bubble " + N(Game_Data.the_shield == null ? 0 : Game_Data.the_shield.transform.localScale.x) +
			", boost particles " + (Game_Data.thrusters_particles.Any(p => p.isPlaying) ? "on" : "off") + ", bomb button " + (!bomb.gameObject.activeSelf ? "hidden" : bomb.color.a < 0.9f ? "grey" : "ready"));
		s.AppendLine("score " + Ship_Controller.SCORE + ", money " + Game_Data.MONEY + ", lives " + Game_Data.LIVES + ", shots " + ship.stat_shots + ", hits " + ship.stat_hits +
			", enemies " + ship.stat_enemy + ", buildings " + ship.stat_building + ", silver " + ship.stat_silver + ", gold " + ship.stat_gold);
		s.AppendLine("play buttons " + (Seen(canvas_repositioner_b.canv_repo.shootButton) > 0.5f ? "shown" : "hidden"));
		List<string> ahead = new List<string>();
		foreach (GameObject g in Engine.Objects.Where(g => g.activeInHierarchy).OrderBy(g => g.transform.position.z))
		{
			float dz = g.transform.position.z - ship.transform.position.z;
			// Objects from 5 behind the ship to 150 ahead of it along z are listed.
			if (dz < -5 || dz > 150) continue;
			ENEMY e = g.GetComponent<ENEMY>();
			if (e != null) ahead.Add(e.ENTITY + " " + g.name + " at " + g.transform.position + " health " + N(e.HEALTH));
			else if (g.tag == "RING" || g.tag == "gRing" || g.tag == "HEALTH") ahead.Add(g.tag + " " + g.name + " at " + g.transform.position);
			else if (g.GetComponent<asteroid>() != null || g.GetComponent<force_at_player>() != null) ahead.Add(g.name + " at " + g.transform.position);
		}
		s.AppendLine("ahead (" + ahead.Count + "):");
		// The count covers every object found, but only the nearest 20 are printed.
		foreach (string a in ahead.Take(20)) s.AppendLine("  " + a);
		// Counts active objects that remove themselves, other than enemy bullets, plus point-gain
		// popups; the && is evaluated before the ||.
		int effects = Engine.Objects.Count(g => g.activeInHierarchy && (g.GetComponent<autoDestroy>() != null && g.GetComponent<force_at_player>() == null || g.GetComponent<pointGain>() != null));
		s.AppendLine("effects and volleys on screen: " + effects);
	}
}
