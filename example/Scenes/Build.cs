// The host's scene builder: what the engine's scene and prefab files hold, made in code. Art is a blank sprite.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	// Registers every scene (a method Scene_NAME) and every prefab (a method Prefab_*).
	public static void RegisterAll()
	{
		foreach (MethodInfo m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
		{
			if (m.Name.StartsWith("Scene_")) Engine.RegisterScene(m.Name.Substring(6), (Action)m.CreateDelegate(typeof(Action)));
			else if (m.Name.StartsWith("Prefab_")) m.Invoke(null, null);
		}
	}

	// A prefab: built outside the scene and registered for Resources.Load.
	static void Prefab(string path, Func<GameObject> build) { Resources.Register(path, Engine.Prefab(build)); }

	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, string tag = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		if (tag != null) go.tag = tag;
		return go;
	}

	static GameObject Off(GameObject go) { go.SetActive(false); return go; }

	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	static BoxCollider2D Box(GameObject go, float w = 1, float h = 1, bool trigger = false)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.isTrigger = trigger;
		return box;
	}

	static GameObject BtArt(string name, GameObject parent, float x = 0, float y = 0) { GameObject go = Obj(name, parent, x, y); Sprite(go, name); return go; }

	// A tappable art: a box and a blank sprite; the tag defaults to the name.
	static GameObject BtKey(string name, GameObject parent, float x, float y, string tag = null)
	{
		GameObject go = BtArt(name, parent, x, y);
		go.tag = tag ?? name;
		Box(go);
		return go;
	}

	// A button: a box collider and the pressed/released animator states that LongButtonAnim plays;
	// the release stays once ended, and buttons animate in unscaled time, so they work on paused boards too.
	static GameObject Button(string name, GameObject parent = null, float x = 0, float y = 0, string tag = null)
	{
		GameObject go = BtKey(name, parent, x, y, tag);
		Anim(go, "idle", "push/0.1", "release/0.2").updateMode = AnimatorUpdateMode.UnscaledTime;
		go.AddComponent<LongButtonAnim>();
		return go;
	}

	// Animator states "name[/seconds[/next[/event,event]]]"; the first is entered when enabled.
	static Animator Anim(GameObject go, params string[] states)
	{
		Animator a = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
		foreach (string spec in states)
		{
			string[] p = spec.Split('/');
			float length = p.Length > 1 ? float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture) : float.PositiveInfinity;
			string next = p.Length > 2 && p[2] != "" ? p[2] : null;
			a.AddState(p[0], length, next, p.Length > 3 ? p[3].Split(',') : new string[0]);
		}
		return a;
	}

	static SpriteRenderer Sprite(GameObject go, string art)
	{
		SpriteRenderer sr = go.GetComponent<SpriteRenderer>() ?? go.AddComponent<SpriteRenderer>();
		sr.sprite = Blank(art);
		return sr;
	}

	static Sprite Blank(string art) { return new Sprite(art); }

	static Sprite[] Sheet(string path, string prefix, int count)
	{
		Sprite[] all = Enumerable.Range(0, count).Select(i => Blank(prefix + i)).ToArray();
		Resources.sheets[path] = all;
		return all;
	}

	static AudioClip Clip(string name) { return new AudioClip(name); }

	static tk2dTextMesh Text(GameObject go, string text = "")
	{
		tk2dTextMesh t = go.AddComponent<tk2dTextMesh>();
		t.text = text;
		return t;
	}

	static Camera MainCamera(float size = 5)
	{
		GameObject go = Obj("Main Camera", null, 0, 0, "MainCamera");
		go.transform.localPosition = new Vector3(0, 0, -10);
		Camera cam = go.AddComponent<Camera>();
		cam.orthographicSize = size;
		return cam;
	}

	// Sets public fields of a script by name: Set(script, "field", value, ...).
	static T Set<T>(T script, params object[] pairs) where T : Component
	{
		for (int i = 0; i + 1 < pairs.Length; i += 2)
		{
			FieldInfo f = script.GetType().GetField((string)pairs[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f == null) throw new ArgumentException(script.GetType().Name + " has no field " + pairs[i]);
			f.SetValue(script, pairs[i + 1]);
		}
		return script;
	}

	// The board command: the scene that holds a board prints it.
	public static Func<string> BoardPrinter;
	public static string Board() { return BoardPrinter != null ? BoardPrinter() : "no board in this scene\n"; }
}
