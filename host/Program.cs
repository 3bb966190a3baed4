using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// The start: plays Unity's part. Registers the scenes, loads "title", then reads commands one a
/// line from standard input (a file can be piped in) and plays frames at a fixed step.
/// </summary>
public static class Program {

	/// <summary>The fixed frame step, in seconds of game time.</summary>
	public const float FrameStep = 1f / 30f;

	static readonly KeyCode[] hostKeys = new KeyCode[] {
		KeyCode.Escape, KeyCode.Menu, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow
	};

	static int Main(string[] args) {
		Start();
		TextWriter output = Console.Out;
		string line;
		while((line = Console.In.ReadLine()) != null) {
			line = line.Trim();
			if(line.Length == 0 || line.StartsWith("#")) {
				continue;
			}
			output.WriteLine("> " + line);
			if(!Execute(line, output)) {
				break;
			}
			if(Runtime.quitRequested) {
				output.WriteLine("(the application quit)");
				break;
			}
		}
		// Unity writes PlayerPrefs when the player ends, however it ends.
		PlayerPrefs.Save();
		output.Flush();
		return 0;
	}

	/// <summary>Registers the scene builders, loads the title scene and plays a few frames.</summary>
	public static void Start() {
		Runtime.RegisterScene("title", TitleScene.Create);
		Runtime.RegisterScene("game", GameScene.Create);
		Runtime.LoadScene("title");
		Frames(5);
	}

	public static void Frames(int count) {
		for(int i = 0; i < count; i++) {
			Runtime.Step(FrameStep);
		}
	}

	/// <summary>
	/// Runs one command line. Returns false on quit. Errors in the command itself print a short
	/// message; exceptions inside scripts are printed by the engine and the frame goes on.
	/// </summary>
	public static bool Execute(string line, TextWriter output) {
		line = line.Trim();
		int space = line.IndexOf(' ');
		string cmd = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		try {
			switch(cmd) {
			case "tap":
				Tap(rest, output);
				break;
			case "slide":
				Slide(rest, output);
				break;
			case "key":
				Key(rest, output);
				break;
			case "tilt":
				Tilt(rest, output);
				break;
			case "wait":
				Wait(rest, output);
				break;
			case "show":
				Show(output);
				break;
			case "quit":
				return false;
			default:
				output.WriteLine("error: unknown command '" + cmd + "' (tap PATH, slide PATH VALUE, key NAME, tilt X, wait SECONDS, show, quit)");
				break;
			}
		}
		catch(Exception e) {
			output.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
		}
		return true;
	}

	static GameObject FindOrComplain(string path, TextWriter output) {
		if(path.Length == 0) {
			output.WriteLine("error: a path is needed");
			return null;
		}
		GameObject go = Runtime.Find(path);
		if(go == null) {
			output.WriteLine("error: no object at " + path);
		}
		return go;
	}

	/// <summary>
	/// A click as NGUI delivers it: only on an active object whose collider (if it has one) is
	/// enabled, by SendMessage("OnClick"), which reaches MenuBtn.OnClick and UIButton.OnClick.
	/// </summary>
	static void Tap(string path, TextWriter output) {
		GameObject go = FindOrComplain(path, output);
		if(go == null) {
			return;
		}
		if(!go.activeInHierarchy) {
			output.WriteLine("error: " + path + " is not active (not on screen)");
			return;
		}
		Collider collider = go.GetComponent<Collider>();
		if(collider != null && !collider.enabled) {
			output.WriteLine("(" + path + " does not take clicks: its collider is off)");
			return;
		}
		go.SendMessage("OnClick");
		Frames(3);
	}

	static void Slide(string args, TextWriter output) {
		int space = args.LastIndexOf(' ');
		float value;
		if(space < 0 || !float.TryParse(args.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
			output.WriteLine("error: slide PATH VALUE (VALUE a number from 0 to 1)");
			return;
		}
		string path = args.Substring(0, space).Trim();
		GameObject go = FindOrComplain(path, output);
		if(go == null) {
			return;
		}
		UISlider slider = go.GetComponent<UISlider>();
		if(slider == null) {
			output.WriteLine("error: no UISlider at " + path);
			return;
		}
		slider.value = Mathf.Clamp01(value);
		Frames(1);
	}

	static void Key(string name, TextWriter output) {
		foreach(KeyCode key in hostKeys) {
			if(string.Equals(key.ToString(), name, StringComparison.OrdinalIgnoreCase)) {
				Runtime.PressKey(key);
				Frames(1);
				return;
			}
		}
		output.WriteLine("error: unknown key '" + name + "' (Escape, Menu, LeftArrow, RightArrow, UpArrow, DownArrow)");
	}

	static void Tilt(string arg, TextWriter output) {
		float x;
		if(!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) {
			output.WriteLine("error: tilt X (X a number, e.g. -0.15 to 0.15)");
			return;
		}
		Vector3 acc = Runtime.acceleration;
		Runtime.acceleration = new Vector3(x, acc.y, acc.z);
	}

	static void Wait(string arg, TextWriter output) {
		float seconds;
		if(!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f) {
			output.WriteLine("error: wait SECONDS");
			return;
		}
		Runtime.Run(seconds, FrameStep);
	}

	// ---------------------------------------------------------------- show

	/// <summary>
	/// Prints the screen: each open view (an active UIViewComponent, in hierarchy order) with its
	/// belongsView, then its active labels' text, its active sprites' names and its active buttons
	/// (path, MenuBtn type and parameter), one item a line.
	/// </summary>
	public static void Show(TextWriter output) {
		MenuController menu = MenuController.GetInstance();
		if(menu != null) {
			output.WriteLine("screen: current view " + menu.currentView + ", view stack [" + string.Join(", ", menu.ownedViews) + "]");
		}
		int shown = 0;
		foreach(GameObject root in Runtime.Roots()) {
			shown += ShowPanels(root, output);
		}
		if(shown == 0) {
			output.WriteLine("(no open view)");
		}
	}

	static int ShowPanels(GameObject go, TextWriter output) {
		if(!go.activeInHierarchy) {
			return 0;
		}
		int count = 0;
		UIViewComponent panel = go.GetComponent<UIViewComponent>();
		if(panel != null && panel.enabled) {
			output.WriteLine("view " + string.Join(", ", panel.belongsView) + "  (" + Runtime.PathOf(go) + ")");
			ShowItems(go, output);
			count++;
		}
		foreach(Transform child in go.transform) {
			count += ShowPanels(child.gameObject, output);
		}
		return count;
	}

	static void ShowItems(GameObject go, TextWriter output) {
		MenuBtn menuBtn = go.GetComponent<MenuBtn>();
		UIButton uiButton = go.GetComponent<UIButton>();
		if(menuBtn != null || uiButton != null) {
			StringBuilder sb = new StringBuilder("  button " + Runtime.PathOf(go));
			if(menuBtn != null) {
				sb.Append("  " + menuBtn.type);
				object parameter = menuBtn.hasParameterFromInspector && menuBtn.parameter == null ? menuBtn.parameterFromInspector : menuBtn.parameter;
				if(parameter != null) {
					sb.Append(" " + Describe(parameter));
				}
			}
			else {
				sb.Append("  (UIButton)");
			}
			Collider collider = go.GetComponent<Collider>();
			if(collider != null && !collider.enabled) {
				sb.Append("  [disabled]");
			}
			output.WriteLine(sb.ToString());
		}
		UISprite sprite = go.GetComponent<UISprite>();
		// A faded-out or emptied sprite is not seen; a partly filled one shows its fill.
		if(sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName) && sprite.alpha > 0f && sprite.fillAmount > 0f) {
			output.WriteLine("  sprite " + sprite.spriteName + (sprite.fillAmount < 1f ? " fill " + sprite.fillAmount.ToString("0.00") : "") + "  (" + go.name + ")");
		}
		UILabel label = go.GetComponent<UILabel>();
		if(label != null && label.enabled && !string.IsNullOrEmpty(label.text)) {
			output.WriteLine("  label \"" + label.text.Replace("\r", "").Replace("\n", "\\n") + "\"  (" + go.name + ")");
		}
		UISlider slider = go.GetComponent<UISlider>();
		if(slider != null) {
			output.WriteLine("  slider " + Runtime.PathOf(go) + " = " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
		}
		foreach(Transform child in go.transform) {
			GameObject c = child.gameObject;
			// A nested view is listed on its own, with its own items.
			if(!c.activeInHierarchy || c.GetComponent<UIViewComponent>() != null) {
				continue;
			}
			ShowItems(c, output);
		}
	}

	static string Describe(object value) {
		if(value is string) {
			return "\"" + value + "\"";
		}
		IEnumerable list = value as IEnumerable;
		if(list != null) {
			List<string> items = new List<string>();
			foreach(object o in list) {
				items.Add(o == null ? "null" : o.ToString());
			}
			return "[" + string.Join(", ", items) + "]";
		}
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
