// The start: plays the engine's part. It registers the "menu" and "main" scene builders, loads
// "menu" and reads typed commands, one a line, until the input ends or the game quits.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using EvmeTo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game from text: Main reads commands, Run turns each one into taps, typing, input or
/// time passing, and show prints the scene as a tree.
/// </summary>
public static class Host
{
	/// <summary>The score server BRequest talks to (the stand-in on this machine).</summary>
	public static string score_server = "http://127.0.0.1:8080/";

	public static int Main(string[] args)
	{
		string prefs = "prefs.json";
		int seed = Environment.TickCount;
		// Arguments are read as flag and value pairs; a last flag with no value is skipped, an
		// unknown flag is passed over along with its value, and a seed that is not a number throws
		// out of Main.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--prefs") prefs = args[i + 1];
			else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
			else if (args[i] == "--score-server") score_server = args[i + 1];
		}
		Start(prefs, seed);
		string line;
		// The quit flag is checked before each read, so a command that quits ends the loop without
		// waiting for another line; a null from ReadLine means the input has ended.
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			Console.WriteLine(Run(line));
		return 0;
	}

	/// <summary>Opens the prefs file, seeds Random and loads the menu.</summary>
	public static void Start(string prefs, int seed)
	{
		Utilities.PlayerPrefs.Open(prefs);
		UnityEngine.Random.InitState(seed);
		// The quit flag and the time scale go back to their starting values, so a later call to
		// Start begins from the same state.
		Engine.QuitRequested = false;
		Time.timeScale = 1;
		// Both builders are registered before the menu is loaded by name.
		Engine.Register("menu", MenuScene.Build);
		Engine.Register("main", MainScene.Build);
		SceneManager.LoadScene("menu");
		// One frame runs before any command is read.
		Engine.Frame();
	}

	/// <summary>Runs one typed command; the answer is what it prints.</summary>
	public static string Run(string line)
	{
		// The line is split into at most three parts, so the third keeps its spaces: "type
		// name_input Son Goku" types "Son Goku".
		var w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		string arg = w.Length > 1 ? w[1] : "";
		// A missing index throws IndexOutOfRangeException and a bad number throws FormatException;
		// both are caught below and turned into a message.
		float num(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
		try {
			switch (w[0]) {
			case "tap":
				var b = find(arg)?.GetComponent<Button>();
				if (b == null) return "no button " + arg;
				// A button that is not interactable is reported instead of being clicked.
				if (!b.interactable) return arg + " is off";
				b.onClick.Invoke();
				return "tapped " + arg;
			case "type":
				var input = find(arg)?.GetComponent<InputField>();
				if (input == null) return "no input " + arg;
				// "type" with no text clears the field.
				input.text = w.Length > 2 ? w[2] : "";
				return "typed " + arg;
			case "touch":
				var go = find(arg);
				if (go == null) return "nothing named " + arg;
				Engine.Touch(go);
				return "touched " + arg;
			case "press":
				ETCInput.Press(arg);
				// Press marks the button for the next frame number, so running one frame makes
				// GetButtonDown true during that frame.
				Engine.Frame();
				return "pressed " + arg;
			case "stick":
				// The line is split again without a limit, because the capped split above keeps
				// only three parts: "stick 1 0 0.5" holds the stick at (1, 0) for 0.5 seconds.
				var p = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
				ETCInput.SetAxis("Horizontal", float.Parse(p[1], CultureInfo.InvariantCulture));
				ETCInput.SetAxis("Vertical", float.Parse(p[2], CultureInfo.InvariantCulture));
				Engine.Run(float.Parse(p[3], CultureInfo.InvariantCulture));
				// The axes are zeroed afterwards so the stick does not stay held.
				ETCInput.SetAxis("Horizontal", 0);
				ETCInput.SetAxis("Vertical", 0);
				return "stick released";
			case "escape":
				Engine.PressKey(KeyCode.Escape);
				Engine.Frame();
				return "escaped";
			case "wait":
				Engine.Run(num(1));
				// The answer echoes the argument as it was typed, not the parsed number.
				return "waited " + arg;
			case "show":
				return show();
			}
			return "unknown command " + w[0];
		}
		catch (FormatException) {
			return "bad number in: " + line;
		}
		catch (IndexOutOfRangeException) {
			return "missing argument in: " + line;
		}
	}

	/// <summary>An active object by name; the spawned enemies are named enemy0, enemy1... in spawn order.</summary>
	public static GameObject find(string name)
	{
		// Enemies are renumbered on every lookup, so the numbers shift: when enemy0 is gone, the
		// old enemy1 is found as enemy0.
		name_enemies();
		return GameObject.Find(name);
	}

	static void name_enemies()
	{
		// Only root objects that carry an Enemy are counted, in the order Engine.Roots lists them.
		var enemies = Engine.Roots.Where(r => r.GetComponent<Enemy>() != null).ToList();
		for (int i = 0; i < enemies.Count; i++) enemies[i].name = "enemy" + i;
	}

	/// <summary>The screen as text: the active objects as a tree, then the game's state.</summary>
	public static string show()
	{
		// The enemies are renamed first, so the tree shows the same names that find accepts.
		name_enemies();
		var s = new StringBuilder();
		// The roots are copied to an array before they are walked.
		foreach (var root in Engine.Roots.ToArray()) show(root.transform, 0, s);
		s.Append("state " + Data.game_state + ", gold " + Data.gold + ", score " + Data.score + ", high score " + Data.high_score);
		return s.ToString();
	}

	static void show(Transform t, int depth, StringBuilder s)
	{
		var go = t.gameObject;
		// An inactive object is skipped together with its whole subtree.
		if (!go.activeSelf) return;
		var p = t.position;
		// Positions are world positions with at most two decimals, formatted the same way whatever
		// the culture.
		s.Append(new string(' ', depth * 2) + go.name + " (" + p.x.ToString("0.##", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.##", CultureInfo.InvariantCulture) + ")");
		var text = go.GetComponent<Text>();
		// Line breaks become " / " so that each object stays on one line, and text whose green
		// channel is zero is marked red.
		if (text != null) s.Append(" \"" + text.text.Replace("\n", " / ") + "\"" + (text.color.g == 0 ? " red" : ""));
		var label = go.GetComponent<LabelGui>();
		if (label != null) s.Append(" \"" + label.text + "\"");
		var input = go.GetComponent<InputField>();
		if (input != null) s.Append(" input \"" + input.text + "\"");
		var image = go.GetComponent<Image>();
		// Fill and alpha are printed only when they are below 1.
		if (image != null && image.fillAmount < 1) s.Append(" fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
		if (image != null && image.color.a < 1) s.Append(" alpha " + image.color.a.ToString("0.##", CultureInfo.InvariantCulture));
		var button = go.GetComponent<Button>();
		if (button != null) s.Append(button.interactable ? " [button]" : " [button off]");
		s.AppendLine();
		foreach (Transform child in t) show(child, depth + 1, s);
	}
}
