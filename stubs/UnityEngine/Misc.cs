// Stand-in for the Unity engine (UnityEngine 4.x API): Debug, attributes, KeyCode, platform and device info, assets (Sprite, Texture, Font, TextAsset), renderers, TouchScreenKeyboard, WWW, Social, Android bridge.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Messages go to standard output, not to the Unity console or log file, and an error
		/// differs from a plain message only by its prefix.
		/// </summary>
		public static void Log(object message) { Console.WriteLine(Str(message)); }
		public static void LogError(object message) { Console.WriteLine("Error: " + Str(message)); }
		static string Str(object m) { return m == null ? "Null" : Convert.ToString(m, CultureInfo.InvariantCulture); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent) { }
	}

	public enum KeyCode { Escape = 27, Home = 278, Menu = 319 }

	public enum RuntimePlatform { Android = 11 }

	public static class SystemInfo
	{
		// The host may set this to play another device.
		public static string deviceModel { get; set; } = "Android Phone";
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class Texture : Object
	{
		public Texture(string name) { this.name = name; }
	}

	public class Font : Object
	{
		public Font(string name) { this.name = name; }
	}

	public class TextAsset : Object
	{
		readonly string _text;
		public TextAsset(string text) { _text = text ?? ""; }
		public string text { get { return _text; } }
		public override string ToString() { return _text; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public enum TouchScreenKeyboardType { Default }

	public class TouchScreenKeyboard
	{
		// The keyboard opened last (the one the host types into), or null.
		public static TouchScreenKeyboard Current;

		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; private set; }

		TouchScreenKeyboard(string text) { this.text = text ?? ""; active = true; }

		/// <summary>
		/// Only the starting text is kept; the keyboard type, autocorrection, multiline, secure,
		/// alert and placeholder arguments are ignored, whereas Unity passes them on to the device
		/// keyboard.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
			bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			Current = new TouchScreenKeyboard(text);
			return Current;
		}

		// Host: type the text into the open keyboard and press done. False when no keyboard is open.
		public static bool Type(string text)
		{
			if (Current == null || !Current.active) return false;
			Current.text = text ?? "";
			Current.done = true;
			Current.active = false;
			return true;
		}
	}

	// Reads local files (paths or file:// URLs) at once; any other URL fails with an error (no network here).
	public class WWW
	{
		public static readonly List<string> Requested = new List<string>();

		public string error { get; private set; }
		byte[] bytes;
		/// <summary>
		/// Both values are fixed because the constructor finishes loading before it returns; in
		/// Unity a request runs over several frames and these change as it goes.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }

		public WWW(string url)
		{
			Requested.Add(url);
			string path = url;
			if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = Uri.UnescapeDataString(path.Substring(7));
			else if (path.Contains("://")) { error = "Could not resolve host: " + url; bytes = new byte[0]; return; }
			if (File.Exists(path)) bytes = File.ReadAllBytes(path);
			else { error = "Couldn't open file " + path; bytes = new byte[0]; }
		}
	}

	public static class Social
	{
		// Every call made to the default local platform, e.g. "ReportScore 120 board1".
		public static readonly List<string> Calls = new List<string>();

		public static ISocialPlatform Active { get; set; } = new SocialPlatforms.Local();

		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}

	public delegate void AndroidJavaRunnable();

	// Device bridge stand-in: records every call; returns default values (a new AndroidJavaObject for object results).
	public class AndroidJavaObject
	{
		public static readonly List<string> Calls = new List<string>();

		public string className { get; private set; }

		protected AndroidJavaObject(string className, bool record) { this.className = className; }

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Calls.Add("new " + className + "(" + Args(args) + ")");
		}

		public void Call(string methodName, params object[] args) { Invoke(methodName, false, args); }
		public T Call<T>(string methodName, params object[] args) { return Result<T>(Invoke(methodName, false, args)); }
		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, true, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(Invoke(methodName, true, args)); }
		public T GetStatic<T>(string fieldName) { Calls.Add(className + ".GetStatic " + fieldName); return Result<T>(className + "." + fieldName); }

		string Invoke(string method, bool isStatic, object[] args)
		{
			args = args ?? new object[0];
			Calls.Add(className + (isStatic ? ".CallStatic " : ".Call ") + method + "(" + Args(args) + ")");
			// A runnable handed to runOnUiThread runs here at once, on the calling thread and
			// before the call returns, whereas on a device Unity hands it to the Android UI thread
			// to run later.
			if (method == "runOnUiThread")
				foreach (object a in args)
					if (a is AndroidJavaRunnable r) r();
			return className + "." + method + "()";
		}

		static T Result<T>(string source)
		{
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
				return (T)(object)(typeof(T) == typeof(AndroidJavaClass) ? new AndroidJavaClass(source, false) : new AndroidJavaObject(source, false));
			return default(T);
		}

		static string Args(object[] args)
		{
			if (args == null) return "";
			return string.Join(", ", args.Select(a =>
				a == null ? "null" :
				a is AndroidJavaObject o ? o.className :
				a is string s ? "\"" + s + "\"" :
				a is bool b ? (b ? "true" : "false") :
				a is AndroidJavaRunnable ? "runnable" :
				Convert.ToString(a, CultureInfo.InvariantCulture)));
		}

		public override string ToString() { return className; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, false) { }
		internal AndroidJavaClass(string className, bool record) : base(className, record) { }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	// The default platform: records each call in Social.Calls and answers success at once.
	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			public void Authenticate(Action<bool> callback)
			{
				Social.Calls.Add("Authenticate");
				if (callback != null) callback(true);
			}
		}

		readonly User user = new User();
		public ILocalUser localUser { get { return user; } }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Social.Calls.Add("ReportScore " + score.ToString(CultureInfo.InvariantCulture) + " " + board);
			if (callback != null) callback(true);
		}
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Social.Calls.Add("ReportProgress " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
			if (callback != null) callback(true);
		}
		public void ShowAchievementsUI() { Social.Calls.Add("ShowAchievementsUI"); }
		public void ShowLeaderboardUI() { Social.Calls.Add("ShowLeaderboardUI"); }
	}
}
