// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIContent, GUISkin, textures, fonts), written for this
// project: nothing is drawn; each control of a pass is kept as a line of text, and a queued click or slider value
// is answered by the first enabled control that matches it.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Font : Object
	{
	}

	public class GUISkin : Object
	{
	}

	public enum ScaleMode
	{
		ScaleToFit
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";

		public GUIContent(Texture image, string tooltip)
		{
			this.image = image;
			this.tooltip = tooltip;
		}
	}

	public sealed class GUILayoutOption
	{
	}

	public static class GUI
	{
		internal static string click;
		internal static readonly Dictionary<string, float> slides = new Dictionary<string, float>();
		internal static List<string> screen = new List<string>();
		static List<string> pass = new List<string>();
		static string lastLabel = "";

		public static GUISkin skin { get; set; }
		public static bool enabled { get; set; } = true;
		/// <summary>
		/// Always empty here; Unity's GUI.tooltip gives the tooltip of the control under the mouse.
		/// </summary>
		public static string tooltip => "";

		internal static void BeginPass()
		{
			pass = new List<string>();
			enabled = true;
		}

		internal static void EndPass()
		{
			screen = pass;
			click = null;
			slides.Clear();
		}

		internal static void Add(string line) => pass.Add(Regex.Replace(line, @"\s+", " ").Trim());

		internal static void Label(string text)
		{
			lastLabel = text;
			Add(text);
		}

		internal static bool Clicked(string text, string tip)
		{
			if (click != null && enabled && ((text.Length > 0 && text.StartsWith(click)) || (tip.Length > 0 && tip.StartsWith(click))))
			{
				click = null;
				return true;
			}
			return false;
		}

		internal static float Slider(float value, float left, float right)
		{
			foreach (KeyValuePair<string, float> slide in slides)
			{
				if (enabled && lastLabel.StartsWith(slide.Key))
				{
					slides.Remove(slide.Key);
					value = Mathf.Clamp(slide.Value, left, right);
					break;
				}
			}
			Add("[slider] " + value + " (" + left + ".." + right + ")");
			return value;
		}

		internal static int Choice(string kind, int selected, GUIContent[] contents)
		{
			string[] items = new string[contents.Length];
			int chosen = selected;
			for (int i = 0; i < contents.Length; i++)
			{
				string shown = contents[i].text.Length > 0 ? contents[i].text : contents[i].tooltip;
				items[i] = i == selected ? "*" + shown + "*" : shown;
				if (Clicked(contents[i].text, contents[i].tooltip))
				{
					chosen = i;
				}
			}
			Add("[" + kind + "] " + string.Join(" | ", items));
			return chosen;
		}

		public static void Box(Rect position, string text) => Add("[box] " + text);

		public static int Toolbar(Rect position, int selected, GUIContent[] contents) => Choice("toolbar", selected, contents);

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) => Add("[image]");
	}

	public static class GUILayout
	{
		static readonly GUILayoutOption option = new GUILayoutOption();

		/// <summary>
		/// The four option makers ignore their value and return one shared option; Unity's carry
		/// the size or flag they are given.
		/// </summary>
		public static GUILayoutOption Width(float width) => option;
		public static GUILayoutOption Height(float height) => option;
		public static GUILayoutOption MaxWidth(float maxWidth) => option;
		public static GUILayoutOption ExpandWidth(bool expand) => option;

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		/// <summary>
		/// Returns the position it is given; Unity's BeginScrollView returns the position after the
		/// user scrolls.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;

		public static void EndScrollView()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void Space(float pixels)
		{
		}

		public static void FlexibleSpace()
		{
		}

		public static void Label(string text, params GUILayoutOption[] options) => GUI.Label(text);

		public static void Label(Texture image, params GUILayoutOption[] options) => GUI.Add("[image]");

		public static void Box(string text, params GUILayoutOption[] options) => GUI.Add("[box] " + text);

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			GUI.Add("[button] " + text);
			return GUI.Clicked(text, "");
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			GUI.Add((value ? "[x] " : "[ ] ") + text);
			return GUI.Clicked(text, "") ? !value : value;
		}

		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			GUIContent[] contents = new GUIContent[texts.Length];
			for (int i = 0; i < texts.Length; i++)
			{
				contents[i] = new GUIContent(null, "") { text = texts[i] };
			}
			return GUI.Choice("grid", selected, contents);
		}

		public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, params GUILayoutOption[] options) => GUI.Choice("grid", selected, contents);

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => GUI.Slider(value, leftValue, rightValue);
	}
}
