// The host's commands: frames, taps, keys, GUI clicks, typing, dialogs, pause, and what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every command works by setting input state and then advancing the engine one step at a time, so
/// what a command changes shows up only after the steps it runs; Start has to load a scene before
/// Do has anything to act on.
/// </summary>
public static class Host
{
	/// <summary>
	/// Scenes are registered before LoadScene, which looks the name up among the scenes that
	/// RegisterAll gave to the engine; Boot runs for every scene except "title".
	/// </summary>
	public static void Start(string scene, string data, int seed)
	{
		Engine.Reset();
		Engine.DataPath = data;
		// The seed is set before the scene loads, so anything random drawn while building the
		// scene follows from it.
		UnityEngine.Random.seed = seed;
		Scenes.RegisterAll();
		if (scene != "title") Scenes.Boot();
		Engine.LoadScene(scene);
	}

	public static void Frames(int n)
	{
		// Zero or a negative count runs no step.
		for (int i = 0; i < n; i++) Engine.Step();
	}

	// One command line; false on quit.
	public static bool Do(string line)
	{
		// Splits into at most two parts, the command word and the rest, so "type hello world"
		// gives the argument "hello world" whole.
		string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		string arg = w.Length > 1 ? w[1] : "";
		switch (w[0])
		{
			case "frames": Frames(int.Parse(arg)); break;
			// Press has just set Input.mousePosition, so the release comes in the following step
			// at the same point; if no object was found, nothing is released.
			case "tap": if (Press(arg, true)) Mouse(Input.mousePosition, false); break; // the finger lifts where it pressed
			case "press": Press(arg, true); break;
			case "release": Press(arg, false); break;
			case "tapat":
				{
					// World x and y, parsed with the invariant culture so "1.5" reads the same
					// everywhere, are turned into screen space by the main camera, then pressed
					// and released over two steps.
					float[] p = arg.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
					Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(p[0], p[1], 0));
					Mouse(screen, true); Mouse(screen, false);
					break;
				}
			case "key":
				// The key is held for exactly one step and cleared afterwards, so it counts as
				// pressed only in that frame.
				Input.keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
				Engine.Step();
				Input.keys.Clear();
				break;
			case "gui":
				{
					float[] p = arg.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
					// Screen coordinates for an immediate-mode GUI click, placed before the step
					// in which the GUI is drawn.
					GUI.PendingClick = new Vector2(p[0], p[1]);
					Engine.Step();
					break;
				}
			case "type": TouchScreenKeyboard.Type(arg); Engine.Step(); break;
			// Any argument other than "yes" answers no.
			case "dialog": DialogManager.Answer(arg == "yes"); Engine.Step(); break;
			case "pause": Engine.SendToAll("OnApplicationPause", true); Engine.Step(); break;
			case "resume": Engine.SendToAll("OnApplicationPause", false); Engine.Step(); break;
			case "show": Console.Write(Show()); break;
			case "board": Console.Write(Board()); break;
			case "prefs":
				// Sorted ordinally for stable output; the first two characters of each stored
				// value are left out.
				foreach (KeyValuePair<string, string> p in PlayerPrefs.All.OrderBy(p => p.Key, StringComparer.Ordinal))
					Console.WriteLine(p.Key + " = " + p.Value.Substring(2));
				break;
			case "quit": return false;
			default: Console.WriteLine("unknown command: " + line); break;
		}
		// Also ends the loop when scene code asked to quit while the command ran.
		return !Application.quitRequested;
	}

	// As the engine does on quit: OnApplicationQuit, then the prefs are written.
	public static void Quit()
	{
		// The message goes out first so that anything scripts store while quitting is included in
		// the save.
		Engine.SendToAll("OnApplicationQuit", null);
		PlayerPrefs.Save();
	}

	// The active object of that name, the first in creation order.
	public static GameObject Find(string name) { return Engine.Objects.FirstOrDefault(g => g.name == name); }

	// Press (down) or release (up) on the active object NAME, through the camera that shows it.
	public static bool Press(string name, bool down)
	{
		GameObject go = Find(name);
		if (go == null) { Console.WriteLine("no active object " + name); return false; }
		Collider2D box = go.GetComponent<Collider2D>();
		// Aims at the collider's centre when there is one, because the hit box may be offset from
		// the object's position.
		Vector3 world = box != null ? box.bounds.center : go.transform.position;
		// Prefers the first enabled camera under the same root; in the characters scene that is
		// the UI Root's own camera, not the main one.
		Camera cam = Engine.Objects.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled && c.transform.root == go.transform.root) ?? Camera.main;
		Mouse(cam.WorldToScreenPoint(world), down);
		return true;
	}

	static void Mouse(Vector3 screen, bool down)
	{
		Input.mousePosition = new Vector3(screen.x, screen.y, 0);
		Input.mouseDown = down;
		// Down and up are exclusive for one step, then both are cleared so later steps see no
		// edge.
		Input.mouseUp = !down;
		Engine.Step();
		Input.mouseDown = Input.mouseUp = false;
	}

	public static string Show()
	{
		System.Text.StringBuilder s = new System.Text.StringBuilder();
		s.AppendLine("scene: " + Application.loadedLevelName);
		foreach (GameObject go in Engine.Objects)
		{
			string what = "";
			tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
			if (mesh != null) what += " text=\"" + mesh.text + "\"";
			UILabel label = go.GetComponent<UILabel>();
			if (label != null) what += " label=\"" + label.text + "\"";
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			if (sr != null && sr.enabled && sr.sprite != null) what += " sprite=" + sr.sprite.name;
			UI2DSprite ui = go.GetComponent<UI2DSprite>();
			if (ui != null && ui.sprite2D != null) what += " sprite=" + ui.sprite2D.name;
			Animator anim = go.GetComponent<Animator>();
			if (anim != null && anim.enabled) what += " state=" + anim.currentState;
			// Only objects with some visible state or a tag other than Untagged are listed.
			if (what != "" || go.tag != "Untagged") s.AppendLine("  " + go.name + (go.tag != "Untagged" ? " [" + go.tag + "]" : "") + what);
		}
		if (DialogManager.Open != null) s.AppendLine("dialog: " + DialogManager.Open);
		foreach (WebViewObject web in Engine.All<WebViewObject>()) s.AppendLine("webview: " + web.Url + (web.Visible ? " (visible)" : ""));
		if (TouchScreenKeyboard.Current != null && TouchScreenKeyboard.Current.active) s.AppendLine("keyboard: open");
		foreach (string url in Application.OpenedUrls) s.AppendLine("url: " + url);
		// The last ten sounds; Math.Max keeps the skip at zero when fewer have played.
		s.AppendLine("sounds: " + string.Join(", ", AudioSource.Played.Skip(Math.Max(0, AudioSource.Played.Count - 10))));
		return s.ToString();
	}

	public static string Board() { return Scenes.Board(); }
}
