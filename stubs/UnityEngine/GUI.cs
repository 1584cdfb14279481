// Stand-in for Unity's engine: the immediate-mode GUI (GUI, GUILayout). Nothing is drawn: each call's text is
// recorded in GUI.Drawn for the frame, and a button is true when the mouse is released this frame inside its rect
// (GUI coordinates: y down from the top of the screen, through GUI.matrix).
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		public sealed class Element
		{
			public string text;
		}

		static readonly List<Element> drawn = new List<Element>();
		static int frame = -1;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		// What OnGUI placed in the current frame.
		public static List<Element> Drawn {
			get {
				if (frame != Time.frameCount) {
					frame = Time.frameCount;
					drawn.Clear();
				}
				return drawn;
			}
		}

		internal static void Reset()
		{
			matrix = Matrix4x4.identity;
			drawn.Clear();
			frame = -1;
		}

		internal static void Record(string text) { Drawn.Add(new Element { text = text ?? "" }); }

		public static void Box(Rect position, string text) { Record(text); }

		public static bool Button(Rect position, string text)
		{
			Record(text);
			Vector3 m = Input.mousePosition;
			Vector3 p = matrix.inverse.MultiplyPoint3x4(new Vector3(m.x, Screen.height - m.y, 0));
			return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(p.x, p.y));
		}
	}

	public class GUILayout
	{
		public static void Label(string text) { GUI.Record(text); }
	}
}
