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

	public void Show() { Calls.Add("Show " + name); }
}
