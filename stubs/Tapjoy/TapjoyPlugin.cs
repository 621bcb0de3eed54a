// Stand-in for the Tapjoy ad SDK: records calls; an offer wall or full-screen ad closes at once (OnViewClosed through Engine.Post).
using System;
using System.Collections.Generic;
using UnityEngine;

// A view event whose handlers take the game's TapjoyViewType (src/Tapjoy.cs, not visible from this assembly):
// `TapjoyPlugin.OnViewClosed += handler` works with any one-argument method, and the view type is passed as that enum.
public class TapjoyViewEvent
{
	readonly List<Delegate> handlers = new List<Delegate>();

	public static TapjoyViewEvent operator +(TapjoyViewEvent e, Delegate d)
	{
		if (e == null) e = new TapjoyViewEvent();
		if (d != null) e.handlers.Add(d);
		return e;
	}

	public static TapjoyViewEvent operator -(TapjoyViewEvent e, Delegate d)
	{
		if (e == null) e = new TapjoyViewEvent();
		int i = e.handlers.LastIndexOf(d);
		if (i >= 0) e.handlers.RemoveAt(i);
		return e;
	}

	internal void Invoke(int viewType)
	{
		foreach (Delegate d in handlers.ToArray())
		{
			Type p = d.Method.GetParameters()[0].ParameterType;
			try { d.DynamicInvoke(p.IsEnum ? Enum.ToObject(p, viewType) : (object)viewType); }
			catch (System.Reflection.TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
		}
	}
}

public static class TapjoyPlugin
{
	// View types as the int values of TapjoyViewType.
	public const int OFFERWALL = 0, FULL_SCREEN_AD = 1;
	// Every call, e.g. "ShowOffers", "ShowFullScreenAd".
	public static readonly List<string> Calls = new List<string>();
	public static TapjoyViewEvent OnViewClosed { get; set; } = new TapjoyViewEvent();

	public static void ShowOffers() { Calls.Add("ShowOffers"); Close(OFFERWALL); }
	public static void ShowFullScreenAd() { Calls.Add("ShowFullScreenAd"); Close(FULL_SCREEN_AD); }

	static void Close(int viewType)
	{
		Engine.Post(() => { if (OnViewClosed != null) OnViewClosed.Invoke(viewType); });
	}
}
