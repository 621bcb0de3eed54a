// Stand-in for the Unity engine (UnityEngine 4.x API): immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent) and TextGenerator.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class GUI
	{
		// Host: a click in GUI coordinates (origin top-left, y down), set for one frame; the host clears it.
		public static Vector2? PendingClick;

		// What OnGUI drew in the latest frame ("button <text>", "label <text>"); emptied when a new frame's OnGUI draws.
		public static readonly List<string> Drawn = new List<string>();
		static int drawnFrame = -1;

		public static int depth { get; set; }

		internal static void Record(string what)
		{
			if (Time.frameCount != drawnFrame) { Drawn.Clear(); drawnFrame = Time.frameCount; }
			Drawn.Add(what);
		}

		internal static bool Clicked(Rect r)
		{
			return PendingClick.HasValue && r.Contains(PendingClick.Value);
		}

		public static bool Button(Rect position, Texture image)
		{
			Record("button " + (image != null ? image.name : "") + " " + position);
			return Clicked(position);
		}
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void Label(string text, GUIStyle style) { GUI.Record("label " + text); }
	}

	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text ?? ""; }
	}

	public enum FontStyle { Normal }

	public enum TextAnchor { MiddleCenter = 4 }

	public enum TextWrapMode { Wrap }

	public class GUIStyle
	{
		public int fontSize;

		// A rough monospace measure: each character is 0.6 × the font size wide (13 when the size is 0, the default), one line tall.
		public Vector2 CalcSize(GUIContent content)
		{
			float size = fontSize > 0 ? fontSize : 13;
			string[] lines = (content == null ? "" : content.text).Split('\n');
			int longest = 0;
			foreach (string l in lines) if (l.Length > longest) longest = l.Length;
			return new Vector2(Mathf.Ceil(longest * size * 0.6f), Mathf.Ceil(lines.Length * size * 1.2f));
		}
	}

	public struct TextGenerationSettings
	{
		public Font font;
		public Color color;
		public int size;
		public FontStyle style;
		public bool richText;
		public TextAnchor anchor;
		public Vector2 extents;
		public Vector2 pivot;
		public TextWrapMode wrapMode;
	}

	public class TextGenerator
	{
		// Four vertices (one quad) per character of the text, rich-text tags left out.
		public int vertexCount { get; private set; }

		public bool Populate(string str, TextGenerationSettings settings)
		{
			string s = str ?? "";
			if (settings.richText) s = Regex.Replace(s, "</?(b|i|size|color|material|quad)(=[^>]*)?>", "");
			s = s.Replace("\n", "").Replace("\r", "");
			vertexCount = 4 * s.Length;
			return true;
		}
	}
}
