// Stand-in for the iTween plug-in: MoveTo/MoveBy/ScaleTo over "time" seconds of scaled time, then "oncomplete" by SendMessage.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInQuad, easeInCubic, linear }

	// What the tween does: "moveto", "moveby" or "scaleto"; its arguments.
	public string method;
	public Hashtable args;
	float elapsed;
	bool started;
	bool done;
	float duration = 1f;
	/// <summary>
	/// Tweens default to linear here, while iTween's own default ease is easeOutExpo; a call
	/// without "easetype" moves at constant speed in this stub.
	/// </summary>
	EaseType ease = EaseType.linear;
	Vector3[] points;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "moveto"); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "moveby"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scaleto"); }

	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.Finish(false);
	}

	static bool IsMove(string m) { return m != "scaleto"; }

	static void Launch(GameObject target, Hashtable args, string method)
	{
		if (target == null) return;
		// A new tween of the same kind replaces a running one.
		foreach (iTween old in target.GetComponents<iTween>())
			if (!old.done && IsMove(old.method) == IsMove(method)) old.Finish(false);
		iTween t = target.AddComponent<iTween>();
		t.method = method;
		t.args = args ?? new Hashtable();
		if (t.args.ContainsKey("time")) t.duration = Num(t.args["time"]);
		if (t.args.ContainsKey("easetype")) t.ease = (EaseType)t.args["easetype"];
	}

	static float Num(object o) { return Convert.ToSingle(o, CultureInfo.InvariantCulture); }

	Vector3 Current
	{
		get
		{
			if (method == "scaleto") return transform.localScale;
			return transform.position;
		}
		set
		{
			if (method == "scaleto") transform.localScale = value;
			else transform.position = value;
		}
	}

	void Begin()
	{
		Vector3 from = Current;
		Vector3 to = from;
		string key = method == "scaleto" ? "scale" : "position";
		if (args.ContainsKey("path") || args.ContainsKey(key))
		{
			Vector3[] path = (Vector3[])(args.ContainsKey("path") ? args["path"] : args[key]);
			points = new Vector3[path.Length + 1];
			points[0] = from;
			Array.Copy(path, 0, points, 1, path.Length);
			return;
		}
		// Only "x" and "y" are read, for moveby and moveto alike; this stub ignores the "z" and
		// "amount" that iTween applies.
		if (method == "moveby")
		{
			if (args.ContainsKey("x")) to.x = from.x + Num(args["x"]);
			if (args.ContainsKey("y")) to.y = from.y + Num(args["y"]);
		}
		else
		{
			if (args.ContainsKey("x")) to.x = Num(args["x"]);
			if (args.ContainsKey("y")) to.y = Num(args["y"]);
		}
		points = new Vector3[] { from, to };
	}

	/// <summary>
	/// Path points are joined by straight segments walked at constant speed, whereas iTween runs a
	/// path through a curved spline.
	/// </summary>
	Vector3 At(float t)
	{
		if (points.Length == 1) return points[0];
		float total = 0;
		for (int i = 1; i < points.Length; i++) total += (points[i] - points[i - 1]).magnitude;
		if (total <= 0) return points[points.Length - 1];
		float d = t * total;
		for (int i = 1; i < points.Length; i++)
		{
			float seg = (points[i] - points[i - 1]).magnitude;
			if (d <= seg || i == points.Length - 1)
			{
				float f = seg > 0 ? Mathf.Clamp01(d / seg) : 1f;
				return points[i - 1] + (points[i] - points[i - 1]) * f;
			}
			d -= seg;
		}
		return points[points.Length - 1];
	}

	static float Ease(EaseType e, float t)
	{
		switch (e)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeInCubic: return t * t * t;
			default: return t;
		}
	}

	void Update()
	{
		if (done) return;
		elapsed += Time.deltaTime;
		if (!started) { started = true; Begin(); }
		float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1f;
		Current = At(Ease(ease, t));
		if (t >= 1f) Finish(true);
	}

	void Finish(bool complete)
	{
		if (done) return;
		done = true;
		Destroy(this);
		if (!complete || !args.ContainsKey("oncomplete")) return;
		GameObject target = args.ContainsKey("oncompletetarget") ? args["oncompletetarget"] as GameObject : gameObject;
		object param = args.ContainsKey("oncompleteparams") ? args["oncompleteparams"] : null;
		if (target != null) target.SendMessage((string)args["oncomplete"], param, SendMessageOptions.DontRequireReceiver);
	}
}
