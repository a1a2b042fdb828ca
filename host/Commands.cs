// The host's typed commands: the user's hands and eyes on the running game, nothing more.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
	const string Help = "commands: frames N | wait SECONDS | click PATH | key NAME | hold NAME | release NAME | tap CELL | swipe left|right | type TEXT | show | quit";

	public static void Run(string line)
	{
		// Splits at the first space only, so the argument keeps its inner spaces: "type hello
		// world" gives the command "type" and the argument "hello world". Command words match
		// case-sensitively, and a blank line gives "" and does nothing.
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch (words[0])
		{
			case "": break;
			case "frames": Frames(arg); break;
			case "wait": Wait(arg); break;
			case "click": Click(arg); break;
			case "key": Key(arg, true, true); break;
			case "hold": Key(arg, true, false); break;
			case "release": Key(arg, false, true); break;
			case "tap": Tap(arg); break;
			case "swipe": Swipe(arg); break;
			case "type": Type(arg); break;
			case "show": Show(); break;
			case "quit": Application.Quit(); break;
			default: Console.WriteLine("unknown command: " + words[0] + "; " + Help); break;
		}
	}

	static void Frames(string arg)
	{
		int n;
		// Negative or non-numeric counts are refused and run nothing; zero is accepted and passed
		// on.
		if (int.TryParse(arg, out n) && n >= 0) EngineLoop.Run(n);
		else Console.WriteLine("frames needs a whole number");
	}

	static void Wait(string arg)
	{
		float seconds;
		// Parsed with the invariant culture, so the decimal mark is always a dot. The frame count
		// is rounded up, so any positive wait runs at least one frame.
		if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0) EngineLoop.Run(Mathf.CeilToInt(seconds / EngineLoop.FrameTime));
		else Console.WriteLine("wait needs a number of seconds");
	}

	static void Click(string path)
	{
		GameObject target = Find(path);
		// A path that matches no active scene object falls back to an immediate-mode GUI button
		// whose text equals the whole argument.
		if (target == null && EngineLoop.GuiItems.Any(i => i.kind == "button" && i.text == path)) EngineLoop.ClickGui(path);
		else if (target == null)
		{
			Console.WriteLine("no active object or button at " + path);
			return;
		}
		else if (!EventSystem.Click(target))
		{
			// What no pointer handler takes, a finger on the screen touches where it is drawn.
			if (target.GetComponent<Collider>() != null && Camera.main != null)
			{
				// Touch runs three frames itself, so this branch returns instead of also running
				// the single frame at the end.
				Touch(Camera.main.WorldToScreenPoint(target.transform.position), Vector3.zero);
				return;
			}
			// The object exists but nothing took the click; the frame below still runs.
			Console.WriteLine("nothing at " + path + " takes a click");
		}
		EngineLoop.Run(1);
	}

	static void Key(string name, bool press, bool release)
	{
		KeyCode key;
		// KeyCode names are matched ignoring case, so "space" and "Space" name the same key.
		if (!Enum.TryParse(name, true, out key))
		{
			Console.WriteLine("unknown key: " + name);
			return;
		}
		// "key" presses and releases with a frame after each, so the press and the release are
		// each seen in a frame of their own; "hold" and "release" each do one of the two halves.
		if (press) { EngineLoop.PressKey(key); EngineLoop.Run(1); }
		if (release) { EngineLoop.ReleaseKey(key); EngineLoop.Run(1); }
	}

	static void Tap(string arg)
	{
		int cell;
		Camera camera = Camera.main;
		// The cell range is checked before the board is needed. The tile's world position is
		// projected to the screen and touched there with no movement.
		if (!int.TryParse(arg, out cell) || cell < 0 || cell >= 64) Console.WriteLine("tap needs a grid cell from 0 to 63");
		else if (camera == null || Arena.Instance == null) Console.WriteLine("no board to tap");
		else Touch(camera.WorldToScreenPoint(LevelData.GetTilePosition(cell)), Vector3.zero);
	}

	static void Swipe(string arg)
	{
		if (arg != "left" && arg != "right")
		{
			Console.WriteLine("swipe left or swipe right");
			return;
		}
		// The swipe spans 30% of the screen width around the centre: on a screen 1000 pixels wide,
		// "swipe left" goes down at x 650 and lifts at x 350.
		Vector3 centre = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
		Vector3 offset = new Vector3(Screen.width * (arg == "left" ? -0.3f : 0.3f), 0, 0);
		Touch(centre - offset * 0.5f, offset);
	}

	// A finger down at a point, held a frame, moved by offset and lifted.
	static void Touch(Vector3 at, Vector3 offset)
	{
		// The pointer goes down and is held for two frames, so the press is seen before the
		// release; the move and the lift then happen in one frame.
		EngineLoop.SetMousePosition(at);
		EngineLoop.PressMouse(0);
		EngineLoop.Run(2);
		EngineLoop.SetMousePosition(at + offset);
		EngineLoop.ReleaseMouse(0);
		EngineLoop.Run(1);
	}

	static void Type(string text)
	{
		// A focused input field is preferred, since OrderByDescending puts true first and keeps
		// hierarchy order otherwise; with none focused, the first field in hierarchy order is
		// used.
		InputField field = Objects().Select(o => o.GetComponent<InputField>()).Where(f => f != null).OrderByDescending(f => f.isFocused).FirstOrDefault();
		if (field != null) EventSystem.Type(field, text);
		else if (EngineLoop.GuiItems.Any(i => i.kind == "textfield")) EngineLoop.TypeGui(text);
		else
		{
			Console.WriteLine("no text field to type into");
			return;
		}
		EngineLoop.Run(1);
	}

	static void Show()
	{
		Console.WriteLine("scene: " + EngineLoop.CurrentScene);
		if (GameController.Instance != null && GameController.Instance.stateStack != null)
		{
			// Each state on the controller's stack is named by its class, and a null entry prints
			// as "none".
			Console.WriteLine("state: " + string.Join(" > ", GameController.Instance.stateStack.Reverse().Select(s => s == null ? "none" : s.GetType().Name)));
		}
		foreach (GameObject o in Objects())
		{
			string shown = Describe(o);
			// Objects with nothing to describe are left out, but their children are still listed.
			if (shown != null) Console.WriteLine(Path(o) + shown);
		}
		foreach (var item in EngineLoop.GuiItems) Console.WriteLine("gui " + item.kind + ": " + item.text);
		if (Camera.main != null) Console.WriteLine("camera: " + Camera.main.transform.position + (GameController.Instance != null ? " looking at " + GameController.Instance.lookAtTarget.position : ""));
		if (Arena.Instance != null && Arena.Instance.Tiles != null)
		{
			// Lists every tile except those of type "Null", each by its nearest grid cell and tile
			// type. Its state is added when not empty, its trim when not None, and "shaking" while
			// a juice named "nudge" targets its graphic.
			Console.WriteLine("board: " + string.Join(", ", Arena.Instance.Tiles.Where(t => t.type != "Null").Select(t => Arena.Instance.ClosestGrid(t.transform.position) + " " + t.tileType + (t.state == "" ? "" : " " + t.state) + (t.trim == HexTile.Trim.None ? "" : " (" + t.trim + ")") + (BBJuice.Instance.juices.Any(j => j.target == (object)t.graphic && j.identifier == "nudge") ? " shaking" : ""))));
		}
		// Only sources that are playing, have a volume above zero and hold a clip are counted, and
		// each clip name is printed once.
		string[] sounds = Objects().Select(o => o.GetComponent<AudioSource>()).Where(a => a != null && a.isPlaying && a.volume > 0 && a.clip != null).Select(a => a.clip.name).Distinct().ToArray();
		if (sounds.Length > 0) Console.WriteLine("sounds: " + string.Join(", ", sounds));
	}

	static string Describe(GameObject o)
	{
		Text text = o.GetComponent<Text>();
		TextMesh mesh = o.GetComponent<TextMesh>();
		Toggle toggle = o.GetComponent<Toggle>();
		Slider slider = o.GetComponent<Slider>();
		Dropdown drop = o.GetComponent<Dropdown>();
		InputField field = o.GetComponent<InputField>();
		// The checks run in this order, so an object holding several of these is shown by the
		// first match. A toggle wins over its text, and an image with a sprite wins over a button
		// on the same object.
		if (toggle != null) return (toggle.isOn ? " [x]" : " [ ]");
		if (slider != null) return " = " + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
		// A dropdown value outside its options prints only the number.
		if (drop != null) return " = " + drop.value + (drop.value < drop.options.Count ? " (" + drop.options[drop.value].text + ")" : "");
		if (field != null) return " [input] \"" + field.text + "\"";
		Image image = o.GetComponent<Image>();
		if (image != null && image.sprite != null) return " [image " + image.sprite.name + "]";
		Button button = o.GetComponent<Button>();
		if (button != null) return " [button]" + (button.interactable && button.enabled ? "" : " (off)");
		// Line breaks are escaped so that each object stays on one output line.
		if (text != null && text.enabled) return ": " + text.text.Replace("\n", "\\n");
		if (mesh != null && !string.IsNullOrEmpty(mesh.text)) return ": " + mesh.text.Replace("\n", "\\n");
		return null;
	}

	// Every active scene object, depth first in hierarchy order; what a disabled canvas holds is
	// not drawn, so not listed.
	public static IEnumerable<GameObject> Objects()
	{
		// Roots are reversed before pushing so that the first root pops first. Children are pushed
		// last to first for the same reason, which gives hierarchy order. Inactive objects and
		// everything under them are never visited.
		var stack = new Stack<Transform>(EngineLoop.Roots().Where(r => r.activeSelf).Select(r => r.transform).Reverse());
		while (stack.Count > 0)
		{
			Transform t = stack.Pop();
			yield return t.gameObject;
			Canvas canvas = t.GetComponent<Canvas>();
			// A disabled canvas is itself yielded, but what it holds is skipped.
			if (canvas != null && !canvas.enabled) continue;
			for (int i = t.childCount - 1; i >= 0; i--)
			{
				if (t.GetChild(i).gameObject.activeSelf) stack.Push(t.GetChild(i));
			}
		}
	}

	static string Path(GameObject o)
	{
		// Joins names from the root down with slashes: a child "b" of root "a" gives "a/b".
		return o.transform.parent == null ? o.name : Path(o.transform.parent.gameObject) + "/" + o.name;
	}

	// An active object by its whole path, or by the end of its path when only one object fits;
	// PATH#N is the N-th of several objects with that path.
	public static GameObject Find(string path)
	{
		int n = 0, hash = path.LastIndexOf('#');
		// A "#N" suffix is read only when at least one character comes before the '#' and the rest
		// parses as a number; otherwise the '#' stays part of the path.
		if (hash > 0 && int.TryParse(path.Substring(hash + 1), out n)) path = path.Substring(0, hash);
		List<GameObject> all = Objects().ToList();
		List<GameObject> exact = all.Where(o => Path(o) == path).ToList();
		// End matches are tried only when no whole path matches. They must start at a '/', so
		// "play" matches "menu/play" but not "menu/display".
		List<GameObject> ends = exact.Count > 0 ? exact : all.Where(o => Path(o).EndsWith("/" + path)).ToList();
		// N counts from 1 among the matches, and an N past the last match gives null.
		if (n > 0) return n <= ends.Count ? ends[n - 1] : null;
		// Without N, an exact match returns the first exact object. Several end-only matches count
		// as ambiguous and give null.
		return ends.Count == 1 || exact.Count > 0 ? ends[0] : null;
	}
}
