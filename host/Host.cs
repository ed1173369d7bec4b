// The console start: it plays the editor's part. It registers the three scene builders with the
// stand-in, loads a scene, takes the player's typed commands and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public partial class Host
{
	/// <summary>
	/// Answered for an unknown command, a wrong number of words or a number that doesn't parse; the
	/// key names listed here are the keys of the keys table below.
	/// </summary>
	public const string Help = "commands: wait SECONDS | click BUTTON | tap X Y | drag DX DY | hold KEY SECONDS | press KEY | show | erase | quit\n" +
		"  keys: up down left right O (boost) L (fire) P (bomb); X Y in pixels of the 1280x720 screen, from the bottom left\n";

	/// <summary>
	/// Decides in Hold whether a key is held directly or goes through the joystick and the
	/// on-screen buttons, and is copied into BuildController.EXPORT_DEVICE when BuildScene is
	/// built.
	/// </summary>
	readonly BuildController.export_device device;
	/// <summary>
	/// Filled by Btn while scenes are built, keyed by the button's name; a later Btn with the same
	/// id replaces the earlier entry, so click reaches the newest button of that name.
	/// </summary>
	readonly Dictionary<string, (Button button, Action act)> buttons = new Dictionary<string, (Button, Action)>();
	/// <summary>
	/// Gathers engine log lines during one command; Run clears it first, so each answer holds only
	/// what that command printed.
	/// </summary>
	readonly StringBuilder output = new StringBuilder();

	public Host(BuildController.export_device device = BuildController.export_device.TEST_PC)
	{
		this.device = device;
		Engine.log = s => output.AppendLine(s);
		Engine.RegisterScene("TitleScene", BuildTitle);
		Engine.RegisterScene("BuildScene", BuildBuild);
		Engine.RegisterScene("PlayScene", BuildPlay);
	}

	public static void Main(string[] args)
	{
		BuildController.export_device device = BuildController.export_device.TEST_PC;
		string scene = "TitleScene";
		for (int i = 0; i < args.Length; i++)
		{
			// "--device NAME" must name an export_device member, and Enum.Parse throws on any
			// other name before a scene loads; every other argument is taken as the scene name,
			// the last one winning.
			if (args[i] == "--device" && i + 1 < args.Length) device = Enum.Parse<BuildController.export_device>(args[++i]);
			else scene = args[i];
		}
		Host host = new Host(device);
		Console.Write(host.Run("load " + scene));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string o = host.Run(line);
			// Run answers null only for quit, so this ends the loop; end of input ends it too.
			if (o == null) break;
			Console.Write(o);
		}
	}

	/// <summary>Carries out one typed command and answers what it printed; null on quit.</summary>
	public string Run(string line)
	{
		output.Clear();
		// Splitting on a null separator array splits on any whitespace, and RemoveEmptyEntries
		// makes "wait   2" two words.
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		// Parsed with the invariant culture so "0.5" reads the same under every locale; a bad
		// number throws FormatException, which is answered with the help text.
		float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
		try
		{
			switch (w[0].ToLowerInvariant())
			{
				// One short wait gives the new scene's objects a step before the screen is
				// printed.
				case "load" when w.Length == 2: Engine.LoadScene(w[1]); Wait(0.02f); return output + Show();
				case "wait" when w.Length == 2: Wait(F(1)); break;
				case "click" when w.Length == 2: Click(w[1]); break;
				case "tap" when w.Length == 3: Tap(F(1), F(2)); break;
				case "drag" when w.Length == 3: Drag(F(1), F(2)); break;
				case "hold" when w.Length == 3: Hold(w[1], F(2)); break;
				case "press" when w.Length == 2: Hold(w[1], 0.02f); break;
				case "show" when w.Length == 1: return output + Show();
				case "erase" when w.Length == 1:
					// The erase is left to the clear_player_prefs component on a new object; the
					// wait gives it a step before the confirmation is written.
					new GameObject("clear_player_prefs", typeof(clear_player_prefs));
					Wait(0.02f);
					output.AppendLine("saved data erased");
					break;
				// Unlike the other commands, quit is taken with any number of words after it.
				case "quit": return null;
				default: return Help;
			}
		}
		catch (FormatException) { return Help; }
		catch (ArgumentException e) { return e.Message + "\n" + Help; }
		return output.ToString();
	}

	public void Wait(float seconds)
	{
		// Steps = seconds / fixedDeltaTime, rounded, at least 1; with a fixedDeltaTime of 0.02,
		// "wait 1" runs 50 steps and "wait 0" still runs one.
		for (int n = Math.Max(1, (int)Math.Round(seconds / Time.fixedDeltaTime)); n > 0; n--) Engine.Step();
	}

	/// <summary>Calls what the button's OnClick calls, when the button is on screen and interactable.</summary>
	public void Click(string id)
	{
		// An unknown id, a destroyed button and a button under an inactive parent all count as not
		// on screen.
		if (!buttons.TryGetValue(id, out var b) || b.button == null || !b.button.gameObject.activeInHierarchy)
			throw new ArgumentException("no button '" + id + "' on the screen");
		// A greyed-out button is reported rather than treated as an error, so the command still
		// prints the rest of its output.
		if (!b.button.interactable) { output.AppendLine("'" + id + "' doesn't respond"); return; }
		// The stored action is called directly, then one step lets the scripts react before
		// anything is printed.
		b.act();
		Engine.Step();
	}

	void Tap(float x, float y)
	{
		// Press in one step and release in the next, so the scripts see a down frame and an up
		// frame at the same point.
		Input.mousePosition = new Vector3(x, y, 0);
		Input.SetMouseButton(true);
		Engine.Step();
		Input.SetMouseButton(false);
		Engine.Step();
	}

	void Drag(float dx, float dy)
	{
		// Every drag starts at the screen centre and moves in ten equal steps; "drag 100 0" passes
		// through x 650, 660 and so on up to 740 before release.
		Vector3 from = new Vector3(640, 360, 0);
		Input.mousePosition = from;
		Input.SetMouseButton(true);
		Engine.Step();
		for (int i = 1; i <= 10; i++)
		{
			Input.mousePosition = from + new Vector3(dx, dy, 0) * (i / 10f);
			Engine.Step();
		}
		Input.SetMouseButton(false);
		Engine.Step();
	}

	/// <summary>
	/// For each name: the keyboard key used on TEST_PC, the cross-platform button name used on
	/// mobile, and for the arrows (button null) a unit direction for the joystick.
	/// </summary>
	static readonly Dictionary<string, (KeyCode key, string button, Vector2 stick)> keys = new Dictionary<string, (KeyCode, string, Vector2)>
	{
		["up"] = (KeyCode.UpArrow, null, new Vector2(0, 1)), ["down"] = (KeyCode.DownArrow, null, new Vector2(0, -1)),
		["left"] = (KeyCode.LeftArrow, null, new Vector2(-1, 0)), ["right"] = (KeyCode.RightArrow, null, new Vector2(1, 0)),
		["o"] = (KeyCode.O, "Boost", Vector2.zero), ["l"] = (KeyCode.L, "Fire", Vector2.zero), ["p"] = (KeyCode.P, "Bomb", Vector2.zero),
	};

	/// <summary>On TEST_PC the key is held; on a mobile device the joystick or the on-screen button.</summary>
	void Hold(string name, float seconds)
	{
		if (!keys.TryGetValue(name.ToLowerInvariant(), out var k)) throw new ArgumentException("no key '" + name + "'");
		bool mobile = device != BuildController.export_device.TEST_PC;
		// The first Joystick among the scene's objects; the play overlay has one, on the knob.
		Joystick stick = Engine.Objects.Select(g => g.GetComponent<Joystick>()).FirstOrDefault(j => j != null);
		if (!mobile) Input.SetKey(k.key, true);
		else if (k.button != null) CrossPlatformInputManager.SetButtonDown(k.button);
		else stick?.OnDrag((Vector2)stick.m_StartPos + k.stick * stick.MovementRange);
		Wait(seconds);
		// Releases whichever way was pressed above, in the same three cases.
		if (!mobile) Input.SetKey(k.key, false);
		else if (k.button != null) CrossPlatformInputManager.SetButtonUp(k.button);
		else if (stick != null) stick.OnPointerUp();
	}
}
