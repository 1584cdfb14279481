// Stand-in for Unity's engine: the immediate-mode GUI (GUI, GUILayout). Nothing is drawn: each call is recorded in
// GUI.Drawn for the frame, placed through GUI.matrix (screen pixels, top-left origin, y down), and a button is true
// when the mouse is released this frame inside its rect.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		public sealed class Element
		{
			public string kind, text;
			public Rect rect;
		}

		static readonly List<Element> drawn = new List<Element>();
		static int frame = -1;
		static float layoutY;   // where the next GUILayout element goes
		public static Matrix4x4 matrix = Matrix4x4.identity;

		// What OnGUI placed in the current frame.
		public static List<Element> Drawn {
			get {
				if (frame != Time.frameCount) {
					frame = Time.frameCount;
					drawn.Clear();
					layoutY = 0f;
				}
				return drawn;
			}
		}

		// The top of the next GUILayout line (lines stack down from the top-left corner).
		internal static float NextLine()
		{
			if (frame != Time.frameCount)
				Drawn.Clear();
			float y = layoutY;
			layoutY += 24f;
			return y;
		}

		internal static void Reset()
		{
			matrix = Matrix4x4.identity;
			drawn.Clear();
			frame = -1;
		}

		internal static void Record(string kind, Rect r, string text)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x, r.y, 0)), b = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0));
			Drawn.Add(new Element { kind = kind, text = text ?? "", rect = Rect.MinMaxRect(a.x, a.y, b.x, b.y) });
		}

		public static void Box(Rect position, string text) { Record("box", position, text); }

		public static bool Button(Rect position, string text)
		{
			Record("button", position, text);
			Vector3 m = Input.mousePosition;
			Vector3 p = matrix.inverse.MultiplyPoint3x4(new Vector3(m.x, Screen.height - m.y, 0));
			return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(p.x, p.y));
		}
	}

	public class GUILayout
	{
		// A line 7 pixels a character wide.
		public static void Label(string text) { GUI.Record("label", new Rect(0, GUI.NextLine(), 7 * text.Length, 20), text); }
	}
}
