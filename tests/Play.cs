using System;
using System.IO;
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

	public static void Do(params string[] lines)
	{
		foreach (string line in lines) Host.Do(line);
	}

	public static GameObject Find(string name) { return Host.Find(name); }
}
