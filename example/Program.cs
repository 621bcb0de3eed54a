// The host: the part of the engine's player that loads the scenes and feeds input, driven by typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		string scene = "title", data = Path.Combine(Directory.GetCurrentDirectory(), "playerdata");
		int seed = 1;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--scene") scene = args[i + 1];
			else if (args[i] == "--data") data = Path.GetFullPath(args[i + 1]);
			else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
		}
		Host.Start(scene, data, seed);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Host.Do(line)) break;
		}
		Host.Quit();
		return 0;
	}
}
