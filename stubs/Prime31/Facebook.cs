// Stand-in for the Prime31 Facebook plug-in for Android: records calls; a dialog answers success through Engine.Post.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class P31Error
	{
	}

	public static class FacebookManager
	{
		public static event Action<string> dialogCompletedWithUrlEvent;
		public static event Action<P31Error> dialogFailedEvent;

		internal static void DialogCompleted(string url) { if (dialogCompletedWithUrlEvent != null) dialogCompletedWithUrlEvent(url); }
	}

	public static class FacebookAndroid
	{
		// Every call, e.g. "init", "showDialog stream.publish link=...".
		public static readonly List<string> Calls = new List<string>();

		public static void init(bool printDebug) { Calls.Add("init"); }

		public static void showDialog(string dialogType, Dictionary<string, string> parameters)
		{
			List<string> ps = new List<string>();
			if (parameters != null) foreach (KeyValuePair<string, string> kv in parameters) ps.Add(kv.Key + "=" + kv.Value);
			Calls.Add("showDialog " + dialogType + " " + string.Join(" ", ps));
			// No dialog appears. Every call reports success with the same fixed url on a later
			// Engine.Step.
			Engine.Post(() => FacebookManager.DialogCompleted("fbconnect://success?post_id=1"));
		}
	}

	public static class Utils
	{
		public static void logObject(object obj) { Debug.Log(obj == null ? "null" : obj.ToString()); }
	}
}
