using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the host on a fresh data folder and runs typed commands, as a player would.
public static class Play
{
	public static string Data;

	public static void Fresh()
	{
		Data = Path.Combine(Path.GetTempPath(), "puzzle-tests-" + Guid.NewGuid().ToString("N"));
		Engine.Reset();
		Engine.DataPath = Data;
	}

	public static void Start(string scene, bool fresh = true)
	{
		if (fresh || Data == null) Data = Path.Combine(Path.GetTempPath(), "puzzle-tests-" + Guid.NewGuid().ToString("N"));
		Host.Start(scene, Data, 1);
	}

	// Starts the scene on saved prefs ("key", value, ...: int, float or string), on a fresh data folder or the last one.
	public static void Launch(string scene, bool fresh, params object[] prefs)
	{
		if (fresh) Fresh();
		Engine.DataPath = Data;
		for (int i = 0; i + 1 < prefs.Length; i += 2)
		{
			if (prefs[i + 1] is int n) PlayerPrefs.SetInt((string)prefs[i], n);
			else if (prefs[i + 1] is float f) PlayerPrefs.SetFloat((string)prefs[i], f);
			else PlayerPrefs.SetString((string)prefs[i], (string)prefs[i + 1]);
		}
		PlayerPrefs.Save();
		Start(scene, fresh: false);
	}

	// The battle with the tutorial done (unless the prefs say totorialFlg 0).
	public static game Battle(bool fresh, int frames, params object[] prefs)
	{
		Launch("game", fresh, new object[] { "totorialFlg", 1 }.Concat(prefs).ToArray());
		Do("frames " + frames);
		return Find("GameObject").GetComponent<game>();
	}

	public static void Do(params string[] lines)
	{
		foreach (string line in lines) Host.Do(line);
	}

	public static GameObject Find(string name) { return Host.Find(name); }
}
