// Stand-in for the Lobi Rec SDK (gameplay video capture and posting): records calls; a post view is dismissed at once.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Kayac.Lobi.SDK
{
	public static class LobiRecBridge
	{
		// Every call, e.g. "StartCapturing", "PresentLobiPost title|description|120|scoreAttack".
		public static readonly List<string> Calls = new List<string>();
		static string dismissObject, dismissMethod;

		public static void SetMicEnable(bool enabled) { Calls.Add("SetMicEnable " + enabled); }
		public static void SetMicVolume(float volume) { Calls.Add("SetMicVolume " + volume.ToString(CultureInfo.InvariantCulture)); }
		public static void SetGameSoundVolume(float volume) { Calls.Add("SetGameSoundVolume " + volume.ToString(CultureInfo.InvariantCulture)); }
		public static void SetCapturePerFrame(int frames) { Calls.Add("SetCapturePerFrame " + frames); }
		public static void StartCapturing() { Calls.Add("StartCapturing"); }
		public static void StopCapturing() { Calls.Add("StopCapturing"); }

		public static void RegisterDismissingPostVideoViewNotification(string gameObjectName, string methodName)
		{
			dismissObject = gameObjectName;
			dismissMethod = methodName;
			Calls.Add("RegisterDismissingPostVideoViewNotification " + gameObjectName + " " + methodName);
		}

		public static void PresentLobiPost(string title, string postDescription, long postScore, string postCategory, string postMetaData)
		{
			// postMetaData is dropped, and the registered message goes out at once through
			// Engine.Post. The Lobi SDK sends it only when the player closes its post screen.
			Calls.Add("PresentLobiPost " + title + "|" + postDescription + "|" + postScore + "|" + postCategory);
			string obj = dismissObject, method = dismissMethod;
			if (obj == null || method == null) return;
			Engine.Post(() =>
			{
				GameObject go = GameObject.Find(obj);
				if (go != null) go.SendMessage(method, "", SendMessageOptions.DontRequireReceiver);
			});
		}
	}
}
