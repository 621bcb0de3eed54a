// Stand-in for the nend ad SDK: banner and interstitial ads that only record calls.
using System.Collections.Generic;
using UnityEngine;

public class NendAdInterstitial
{
	// Every call, e.g. "Load key spot", "Show".
	public static readonly List<string> Calls = new List<string>();
	static NendAdInterstitial instance;
	public static NendAdInterstitial Instance { get { if (instance == null) instance = new NendAdInterstitial(); return instance; } }

	public void Load(string apiKey, string spotId) { Calls.Add("Load " + apiKey + " " + spotId); }
	public void Show() { Calls.Add("Show"); }
}

public class NendAdBanner : MonoBehaviour
{
	// Every call, e.g. "Show NendAdBanner".
	public static readonly List<string> Calls = new List<string>();
	public bool IsShown { get; private set; }

	public void Show() { IsShown = true; Calls.Add("Show " + name); }
	public void Hide() { IsShown = false; Calls.Add("Hide " + name); }
	public void Pause() { Calls.Add("Pause " + name); }
	public void Resume() { Calls.Add("Resume " + name); }
}
