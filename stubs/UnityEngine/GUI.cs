// Stand-in for Unity 4's immediate-mode GUI (UnityEngine.dll): it draws nothing, records what OnGUI asks for, and answers
// the host's clicks and typing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.white;
	}

	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public GUIStyle textField = new GUIStyle();
	}

	public static class GUI
	{
		public class Item
		{
			public string Kind, Text;
			public Rect Screen;
		}

		static GUISkin _default = new GUISkin();
		static GUISkin _skin;
		static List<Item> _drawing = new List<Item>();
		public static List<Item> Drawn = new List<Item>();
		public static Vector2? Click;
		public static string Typed;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static Color color = Color.white;

		public static GUISkin skin
		{
			get { return _skin ?? _default; }
			set { _skin = value; }
		}

		static Item Draw(string kind, Rect r, string text)
		{
			Vector3 a = matrix.MultiplyPoint(new Vector3(r.x, r.y, 0));
			Vector3 b = matrix.MultiplyPoint(new Vector3(r.x + r.width, r.y + r.height, 0));
			Item item = new Item { Kind = kind, Text = text, Screen = new Rect(a.x, a.y, b.x - a.x, b.y - a.y) };
			_drawing.Add(item);
			return item;
		}

		public static void Label(Rect position, string text) { Draw("label", position, text); }

		public static bool Button(Rect position, string text)
		{
			Item item = Draw("button", position, text);
			// True whenever this frame's click point lies inside the transformed rectangle, with
			// no press and release pairing as in Unity.
			return Click.HasValue && item.Screen.Contains(Click.Value);
		}

		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, image == null ? "" : image.name); }

		public static string TextField(Rect position, string text, int maxLength)
		{
			if (Typed != null)
			{
				// Typed text replaces the whole value, cut to maxLength, whereas Unity edits at
				// the cursor.
				text = Typed.Length > maxLength ? Typed.Substring(0, maxLength) : Typed;
			}
			Draw("field", position, text);
			return text;
		}

		internal static void BeginFrame() { _drawing = new List<Item>(); }

		internal static void EndFrame()
		{
			Drawn = _drawing;
			Click = null;
			Typed = null;
		}

		internal static void Reset()
		{
			_skin = null;
			_default = new GUISkin();
			matrix = Matrix4x4.identity;
			color = Color.white;
			Drawn = new List<Item>();
			Click = null;
			Typed = null;
		}
	}
}
