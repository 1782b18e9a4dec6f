// Stand-in for the Unity engine (UnityEngine, 4.x script API): touch and key input, the on-screen
// keyboard and the immediate-mode GUI. Input lives one frame; the player loop's commands fill it.
// GUI calls are recorded for `look`, and a GUILayout button reports the press that `press` named.
using System.Collections.Generic;
using System.Globalization;
using StandIn;

namespace UnityEngine
{
	public enum KeyCode { A, S, D, Escape }

	public enum TouchPhase { Began, Moved }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	public static class Input
	{
		internal static readonly List<Touch> touchList = new List<Touch>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static int touchCount { get { return touchList.Count; } }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static Touch GetTouch(int index)
		{
			return touchList[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}
	}

	public enum TouchScreenKeyboardType { Default }

	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard current;

		public string text = string.Empty;
		public bool done;
		public bool wasCanceled;
		public bool active = true;

		public static TouchScreenKeyboard Open(string title, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert, string placeholder)
		{
			Player.Print("keyboard: " + title);
			current = new TouchScreenKeyboard();
			return current;
		}
	}

	public class GUIStyleState
	{
		public Color textColor;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public int fontSize;
		public bool richText;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState(), hover = new GUIStyleState();

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			fontSize = other.fontSize;
			richText = other.richText;
			alignment = other.alignment;
		}

		public static GUIStyle none { get { return new GUIStyle(); } }

		// One line of text with a small margin; 13 is the size an unset font size stands for.
		public float CalcHeight(GUIContent content, float width)
		{
			return (fontSize == 0 ? 13 : fontSize) * 1.2f + 6;
		}
	}

	public class GUIContent
	{
		public static GUIContent none = new GUIContent();
	}

	public class GUISkin
	{
		public GUIStyle button = new GUIStyle();
		public GUIStyle box = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
	}

	public enum EventType { Repaint }

	// OnGUI runs once a frame here, as the frame's repaint.
	public sealed class Event
	{
		public static Event current = new Event();
		public EventType type { get { return EventType.Repaint; } }
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();

		public static void Box(Rect position, string text, GUIStyle style)
		{
			Player.drawn.Add("box \"" + text + "\"");
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Player.drawn.Add(string.Format(CultureInfo.InvariantCulture, "texture at ({0:0},{1:0},{2:0},{3:0})", position.x, position.y, position.width, position.height));
		}
	}

	// No layout engine: areas, groups and spaces place nothing.
	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static void BeginVertical() { }
		public static void EndVertical() { }
		public static void Space(float pixels) { }
		public static void EndScrollView() { }

		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
		{
			return scrollPosition;
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			Player.drawn.Add("label \"" + text + "\"");
		}

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			Player.drawn.Add("button \"" + text + "\"");
			return text == Player.pressed;
		}
	}
}
