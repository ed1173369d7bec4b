// The editor's part: the three scenes, built from the real src/ classes with their inspector fields
// set, and blank placeholder prefabs (no art) kept under an inactive root. Sizes are those of a
// 1280x720 screen.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class Host
{
	/// <summary>
	/// Root of the current scene's placeholder prefabs; null after a scene builder resets it, until
	/// the next Prefab call creates a new one.
	/// </summary>
	Transform prefabs;

	/// <summary>
	/// Creates a named object under the parent with the given components; a null parent leaves it
	/// at the root.
	/// </summary>
	static GameObject Obj(string name, Transform parent, params Type[] types)
	{
		// RectTransform goes into the constructor so the object has it from the start; the loop
		// below skips it so it isn't added a second time.
		bool rect = Array.IndexOf(types, typeof(RectTransform)) >= 0;
		GameObject g = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		foreach (Type t in types) if (t != typeof(RectTransform)) g.AddComponent(t);
		return g;
	}

	static T Add<T>(GameObject g) where T : Component => g.AddComponent<T>();

	/// <summary>
	/// Every UI object gets a RectTransform on top of the given types, sized w by h (100 by 40
	/// unless told otherwise).
	/// </summary>
	static RectTransform UI(string name, Transform parent, float w = 100, float h = 40, params Type[] types)
	{
		List<Type> all = new List<Type>(types) { typeof(RectTransform) };
		RectTransform r = (RectTransform)Obj(name, parent, all.ToArray()).transform;
		r.sizeDelta = new Vector2(w, h);
		return r;
	}

	static Text Label(string name, Transform parent, string text)
	{
		// Labels are 300 by 40 text objects; Show prints them only while their text isn't empty.
		Text t = UI(name, parent, 300, 40, typeof(Text)).GetComponent<Text>();
		t.text = text;
		return t;
	}

	static CanvasGroup Group(string name, Transform parent, float alpha, bool active = true)
	{
		// A full-screen 1280x720 CanvasGroup with the given alpha, active unless told otherwise.
		CanvasGroup c = UI(name, parent, 1280, 720, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		c.alpha = alpha;
		c.gameObject.SetActive(active);
		return c;
	}

	/// <summary>
	/// Builds an Image and Button of 120 by 50 named by the id and records the action that Click
	/// calls; a second Btn with the same id replaces the first in the table.
	/// </summary>
	Button Btn(string id, Transform parent, Action onClick)
	{
		Button b = UI(id, parent, 120, 50, typeof(Image), typeof(Button)).GetComponent<Button>();
		buttons[id] = (b, onClick);
		return b;
	}

	static Material Mat(string name, Color c) => new Material(name) { color = c };

	/// <summary>
	/// A child with a MeshRenderer at the given local position; the position defaults to the
	/// parent's origin.
	/// </summary>
	static Renderer Model(Transform parent, string name = "model", Vector3 at = default)
	{
		GameObject g = Obj(name, parent, typeof(MeshRenderer));
		g.transform.localPosition = at;
		return g.GetComponent<Renderer>();
	}

	/// <summary>
	/// Places the new object under the prefab root, creating the root on the first call after a
	/// reset.
	/// </summary>
	GameObject Prefab(string name, params Type[] types)
	{
		if (prefabs == null)
		{
			// Prefabs are assets in Unity and outlive the scene that names them (a swarm part keeps its node prefab).
			GameObject root = new GameObject("prefabs");
			// An inactive root makes every prefab under it inactive in the hierarchy, so Show and
			// ShowPlay, which look at active objects only, skip the prefabs.
			root.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(root);
			prefabs = root.transform;
		}
		return Obj(name, prefabs, types);
	}

	static BoxCollider Box(GameObject g, Vector3 center, Vector3 size)
	{
		BoxCollider b = Add<BoxCollider>(g);
		b.center = center;
		b.size = size;
		return b;
	}

	/// <summary>
	/// With an end event the clip gets one event at its last moment: Clip(0.5f, "end") calls "end"
	/// at 0.5 s; without one the events array is empty.
	/// </summary>
	static AnimationClip Clip(float length, string endEvent = null) => new AnimationClip
	{
		length = length,
		events = endEvent == null ? new AnimationEvent[0] : new[] { new AnimationEvent { time = length, functionName = endEvent } }
	};

	static AudioClip Sound(string name) => new AudioClip { name = name };

	/// <summary>Gives each AudioClip field of a sound manager a blank clip of its name.</summary>
	static void Sounds(MonoBehaviour manager)
	{
		// Goes through the manager's public fields and gives each field of type exactly AudioClip
		// a clip named after the field; array fields are left alone.
		foreach (var f in manager.GetType().GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(manager, Sound(f.Name));
	}

	/// <summary>The canvas with the transition bars that open and close it.</summary>
	RectTransform Canvas(string name)
	{
		// The transition controller is a root object of its own; its two full-screen bars sit on
		// the canvas, and Show reads the upper one to tell whether they are open.
		RectTransform canv = UI(name, null, 1280, 720, typeof(Canvas));
		GameObject t = Obj("transition", null, typeof(transition_ctr));
		transition_ctr tc = t.GetComponent<transition_ctr>();
		tc.canv = canv;
		tc.transition_bar_upper = UI("transition bar upper", canv, 1280, 720).gameObject;
		tc.transition_bar_lower = UI("transition bar lower", canv, 1280, 720).gameObject;
		return canv;
	}

	void BuildTitle()
	{
		// This canvas has no transition bars, so the title screen prints no transition line unless
		// such a bar is still among the objects.
		prefabs = null;
		RectTransform canv = UI("Canvas", null, 1280, 720, typeof(Canvas));
		Label("title", canv, "ship builder");
		title_ctr title = Obj("title", null, typeof(title_ctr)).GetComponent<title_ctr>();
		title.splash = Group("splash", canv, 0);
		Label("splash text", title.splash.transform, "splash");
		Btn("begin", canv, title.begin_pressed);
	}

	/// <summary>
	/// Every part prefab has a unit box centred at 0.5,0.5,0.5, so a part fills the cell whose
	/// corner is its origin.
	/// </summary>
	GameObject PartPrefab(string name)
	{
		GameObject g = Prefab(name);
		Box(g, Vector3.one * 0.5f, Vector3.one);
		return g;
	}

	/// <summary>
	/// Answers the parent, not the child, so a part prefab can be built and wrapped in one
	/// expression; the child sits at the cell's centre.
	/// </summary>
	GameObject WithChild(GameObject g, string child, params Type[] types)
	{
		GameObject c = Obj(child, g.transform, types);
		c.transform.localPosition = Vector3.one * 0.5f;
		return g;
	}

	void BuildBuild()
	{
		prefabs = null;
		SoundManagerB sm = Obj("SoundManagerB", null, typeof(SoundManagerB)).GetComponent<SoundManagerB>();
		sm.source = Add<AudioSource>(sm.gameObject);
		sm.looping_thrust = Add<AudioSource>(sm.gameObject);
		sm.looping_shield = Add<AudioSource>(sm.gameObject);
		Sounds(sm);

		RectTransform canv = Canvas("Canvas");
		GameObject cam = Obj("Main Camera", null, typeof(Camera));
		cam.tag = "MainCamera";
		// The camera looks at 0.5,0.5,0.5, the centre of the cell at the origin, from above and in
		// front.
		cam.transform.position = new Vector3(0.5f, 3.5f, -6f);
		cam.transform.LookAt(Vector3.one * 0.5f);
		// BuildController lives on the camera, so ShowBuild's "camera at" is the controller's own
		// position.
		BuildController bc = Add<BuildController>(cam);
		bc.EXPORT_DEVICE = device;

		Button_Ctr ui = Obj("Button_Ctr", null, typeof(Button_Ctr)).GetComponent<Button_Ctr>();
		ui.spr_buttonClicked = new Sprite { name = "button on" };
		ui.scr_buttonOff = new Sprite { name = "button off" };
		ui.col_button_unavailable = new Color(0.4f, 0.4f, 0.4f, 0.6f);
		ui.col_cost_unavailable = Color.red;
		ui.col_cost_available = Color.black;

		bc.text_money = Label("money", canv, "$0");
		bc.text_money_particle = Label("money change", canv, "");
		bc.money_loss = Add<Animation>(bc.text_money_particle.gameObject);
		bc.money_loss.clip = Clip(0.5f);

		ui.UI_layer = UI("UI layer", canv, 1280, 720).gameObject;
		Transform bar = UI("bar right", ui.UI_layer.transform, 140, 720);
		// The three bar buttons pass indices 0, 1 and 2 to buttonClicked.
		ui.buttons = new[] {
			Btn("build", bar, () => ui.buttonClicked(0)).gameObject,
			Btn("parts", bar, () => ui.buttonClicked(1)).gameObject,
			Btn("delete", bar, () => ui.buttonClicked(2)).gameObject };
		Button colors = Btn("colors", ui.UI_layer.transform, ui.open_colorPicker);
		bc.color_swatch = colors.GetComponent<Image>();
		bc.color_swatch.color = new Color(0.8f, 0.8f, 0.8f);
		bc.color_swatch1 = UI("swatch", colors.transform, 40, 40, typeof(Image)).GetComponent<Image>();
		Button cont = Btn("continue", ui.UI_layer.transform, bc.click_continue);

		ui.PLACE_layer = UI("PLACE layer", canv, 1280, 720).gameObject;
		ui.PLACE_ico = UI("part icon", ui.PLACE_layer.transform, 80, 80, typeof(Image)).GetComponent<Image>();
		Label("place hint", ui.PLACE_layer.transform, "tap the ship to place the part");
		ui.PLACE_layer.SetActive(false);

		ui.miscWindow = UI("parts window", canv, 900, 500).gameObject;
		// Eleven part types; the three arrays below are sized to match, and index i of each
		// belongs to types[i], the pairing ShowBuild uses to name greyed-out parts.
		BuildController.part_type[] types = {
			BuildController.part_type.cannon, BuildController.part_type.cannon1, BuildController.part_type.cannon2,
			BuildController.part_type.thruster, BuildController.part_type.thruster1, BuildController.part_type.fin,
			BuildController.part_type.light, BuildController.part_type.SHIELD, BuildController.part_type.HP_gen,
			BuildController.part_type.auto_turret, BuildController.part_type.swarm };
		bc.part_types = types;
		bc.part_buttons = new Image[types.Length];
		bc.part_icons = new Image[types.Length];
		bc.part_costs = new Text[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			// Copied to a fresh local each pass, so each button's action keeps its own part type.
			int type = (int)types[i];
			Button b = Btn(types[i].ToString(), ui.miscWindow.transform, () => ui.selected_misc_button(type));
			bc.part_buttons[i] = b.GetComponent<Image>();
			bc.part_icons[i] = UI("icon", b.transform, 60, 60, typeof(Image)).GetComponent<Image>();
			bc.part_costs[i] = Label(types[i] + " cost", b.transform, "");
		}
		Button close = Btn("close", ui.miscWindow.transform, ui.close_misc_window);
		ui.miscWindow.SetActive(false);
		// One sprite for every part_type member, each named by casting its index back to the enum.
		bc.part_SPRITES = new Sprite[Enum.GetValues(typeof(BuildController.part_type)).Length];
		for (int i = 0; i < bc.part_SPRITES.Length; i++) bc.part_SPRITES[i] = new Sprite { name = ((BuildController.part_type)i) + " icon" };

		ui.colorPicker = UI("colour picker", canv, 600, 300).gameObject;
		var swatches = new (string, Color)[] { ("red", new Color(0.9f, 0.2f, 0.2f)), ("green", new Color(0.2f, 0.8f, 0.3f)),
			("blue", new Color(0.2f, 0.4f, 0.9f)), ("yellow", new Color(0.95f, 0.85f, 0.2f)), ("white", Color.white), ("black", new Color(0.1f, 0.1f, 0.1f)) };
		foreach (var (name, c) in swatches)
		{
			// The action reads s when clicked, and by then the swatch component has been added and
			// stored in s; each pass has its own s.
			swatch s = null;
			Button b = Btn(name, ui.colorPicker.transform, () => s.swatch_clicked());
			b.GetComponent<Image>().color = c;
			s = Add<swatch>(b.gameObject);
		}
		ui.colorPicker.SetActive(false);

		bc.window_req = UI("requirement window", canv, 600, 300).gameObject;
		Label("requirement", bc.window_req.transform, "a thruster and a cannon are needed to fly");
		Btn("ok", bc.window_req.transform, bc.req_window_closed);
		bc.window_req.SetActive(false);

		// Fully opaque but inactive until a script shows it.
		ui.tap_to_build = Group("tap to build", canv, 1, false);
		Label("Text", ui.tap_to_build.transform, "tap to build");

		Canvas_Repositioner cr = Obj("Canvas_Repositioner", null, typeof(Canvas_Repositioner)).GetComponent<Canvas_Repositioner>();
		cr.canv = canv;
		cr.text_money = bc.text_money.gameObject;
		cr.button_continue = cont.gameObject;
		cr.bar_right = bar.gameObject;
		cr.button_close_misc = close.gameObject;
		cr.clicktobuild = ui.tap_to_build.gameObject;

		bc.type_block = WithChild(PartPrefab("Block"), "model", typeof(MeshRenderer));
		bc.type_COCKPIT = WithChild(PartPrefab("COCKPIT"), "model", typeof(MeshRenderer));
		bc.type_cannon = Cannon("cannon");
		bc.type_cannon1 = Cannon("cannon1");
		bc.type_cannon2 = Cannon("cannon2");
		bc.type_thruster = Thruster("thruster");
		bc.type_thruster1 = Thruster("thruster1");
		bc.type_fin = WithChild(PartPrefab("fin"), "model", typeof(MeshRenderer));
		GameObject light = PartPrefab("light");
		Add<MeshRenderer>(light);
		// The flare object carries flare_logic and a centred model child; the light's behaviour
		// gets that flare object.
		Add<light_behaviour>(light).flare = WithChild(Obj("flare", light.transform, typeof(flare_logic)), "model", typeof(MeshRenderer));
		bc.type_light = light;
		bc.type_SHIELD = WithChild(PartPrefab("SHIELD"), "model", typeof(MeshRenderer));
		bc.type_HP_gen = WithChild(PartPrefab("HP_gen"), "model", typeof(MeshRenderer));
		GameObject turret = PartPrefab("auto_turret");
		GameObject head = Obj("turret", turret.transform, typeof(LineRenderer), typeof(auto_turret));
		head.transform.localPosition = Vector3.one * 0.5f;
		// The turret head's auto_turret is given the head's own LineRenderer.
		head.GetComponent<auto_turret>().L = head.GetComponent<LineRenderer>();
		bc.type_auto_turret = turret;
		GameObject node = Prefab("swarm node", typeof(swarm_node), typeof(Animation));
		node.GetComponent<Animation>().clip = Clip(0.4f);
		// The swarm node prefab holds a bolt child; the swarmer part refers to the node prefab and
		// to itself.
		node.GetComponent<swarm_node>().bolt = Obj("bolt", node.transform, typeof(MeshRenderer));
		GameObject swarm = PartPrefab("swarm");
		swarmer sw = Add<swarmer>(swarm);
		sw.type_swarmer = node;
		sw.part = swarm;
		sw.spinning_node_A = Obj("node A", swarm.transform, typeof(MeshRenderer));
		sw.spinning_node_B = Obj("node B", swarm.transform, typeof(MeshRenderer));
		sw.spinning_node_A.transform.localPosition = new Vector3(0.2f, 1, 0.5f);
		sw.spinning_node_B.transform.localPosition = new Vector3(0.8f, 1, 0.5f);
		bc.type_swarm = swarm;
		GameObject shield = Prefab("shield bubble", typeof(MeshRenderer));
		// The shield bubble starts at scale zero; ShowPlay prints its x scale as the bubble's
		// size.
		shield.transform.localScale = Vector3.zero;
		bc.type_shield = shield;
	}

	/// <summary>
	/// A cannon part with a blaster child at the centre of the cell's z = 0 face, carrying a 0.2 s
	/// clip.
	/// </summary>
	GameObject Cannon(string name)
	{
		GameObject g = PartPrefab(name);
		GameObject b = Obj("blaster", g.transform, typeof(Animation));
		b.transform.localPosition = new Vector3(0.5f, 0.5f, 0);
		b.GetComponent<Animation>().clip = Clip(0.2f);
		return g;
	}

	/// <summary>
	/// A thruster part with a thruster child at the centre of the z = 0 face, holding a quad model
	/// and a particle system.
	/// </summary>
	GameObject Thruster(string name)
	{
		GameObject g = PartPrefab(name);
		GameObject t = Obj("thruster", g.transform);
		t.transform.localPosition = new Vector3(0.5f, 0.5f, 0);
		Obj("Quad", t.transform, typeof(MeshRenderer));
		Obj("superParticles", t.transform, typeof(ParticleSystem));
		return g;
	}
}
