// Stand-in for Unity's engine: the immediate-mode GUI (GUI, GUILayout, GUILayoutOption, GUIStyle, GUIStyleState,
// GUIContent, GUISkin, TextAnchor, ScaleMode, FontStyle). Nothing is drawn: each call is taken as a renderer would
// take it (placed through GUI.matrix, recorded in GUI.Drawn for the frame) and a button reports a click (the mouse
// released this frame) inside its rect, in GUI coordinates (top-left origin, y down).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
	public enum ImagePosition { ImageLeft = 0, ImageAbove = 1, ImageOnly = 2, TextOnly = 3 }

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";

		public static GUIContent none { get { return new GUIContent(""); } }

		public GUIContent() {}
		public GUIContent(string text) { this.text = text ?? ""; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text ?? ""; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text ?? ""; this.tooltip = tooltip ?? ""; }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text ?? ""; this.image = image; this.tooltip = tooltip ?? ""; }
		public GUIContent(GUIContent src) { if (src != null) { text = src.text; image = src.image; tooltip = src.tooltip; } }

		public override string ToString() { return text != "" ? text : (image != null ? image.name : ""); }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() {}
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();
		public RectOffset padding = new RectOffset();
		public RectOffset margin = new RectOffset(4, 4, 2, 2);
		public RectOffset border = new RectOffset();
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public bool wordWrap;
		public bool richText = true;
		public int fontSize;
		public FontStyle fontStyle = FontStyle.Normal;
		public float fixedWidth;
		public float fixedHeight;
		public bool stretchWidth = true;
		public bool stretchHeight;
		public ImagePosition imagePosition = ImagePosition.ImageLeft;
		public Vector2 contentOffset;

		public GUIStyle() {}
		public GUIStyle(GUIStyle other)
		{
			if (other == null)
				return;
			name = other.name;
			normal = other.normal; hover = other.hover; active = other.active; focused = other.focused;
			padding = other.padding; margin = other.margin; border = other.border;
			alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText;
			fontSize = other.fontSize; fontStyle = other.fontStyle;
			fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
			stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
			imagePosition = other.imagePosition; contentOffset = other.contentOffset;
		}

		public static GUIStyle none { get { return new GUIStyle(); } }

		public float lineHeight { get { return (fontSize > 0 ? fontSize : 13) + 3; } }

		// Size of the content with plain metrics: 7 pixels a character, a line per '\n'.
		public Vector2 CalcSize(GUIContent content)
		{
			string t = content != null ? content.text ?? "" : "";
			string[] lines = t.Split('\n');
			int longest = 0;
			foreach (string l in lines)
				longest = Math.Max(longest, l.Length);
			float charW = (fontSize > 0 ? fontSize : 13) * 0.55f;
			float w = longest * charW + padding.horizontal;
			float h = lines.Length * lineHeight + padding.vertical;
			if (content != null && content.image != null) {
				w += content.image.width;
				h = Math.Max(h, content.image.height + padding.vertical);
			}
			if (fixedWidth > 0f) w = fixedWidth;
			if (fixedHeight > 0f) h = fixedHeight;
			return new Vector2(w, h);
		}

		public float CalcHeight(GUIContent content, float width) { return CalcSize(content).y; }
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle { name = "box", alignment = TextAnchor.UpperCenter };
		public GUIStyle label = new GUIStyle { name = "label", wordWrap = true };
		public GUIStyle button = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter };
		public GUIStyle textField = new GUIStyle { name = "textfield" };
		public GUIStyle textArea = new GUIStyle { name = "textarea", wordWrap = true };
		public GUIStyle toggle = new GUIStyle { name = "toggle" };
		public GUIStyle window = new GUIStyle { name = "window" };
		public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" };
		public GUIStyle horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" };
		public GUIStyle verticalSlider = new GUIStyle { name = "verticalslider" };
		public GUIStyle verticalSliderThumb = new GUIStyle { name = "verticalsliderthumb" };
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if (s == null)
				Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return s ?? new GUIStyle();
		}

		public GUIStyle FindStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { box, label, button, textField, textArea, toggle, window, horizontalSlider, horizontalSliderThumb, verticalSlider, verticalSliderThumb })
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
					return s;
			foreach (GUIStyle s in customStyles)
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
					return s;
			return null;
		}
	}

	public sealed class GUILayoutOption
	{
		internal readonly string kind;
		internal readonly float value;
		internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
	}

	public class GUI
	{
		// One element as a renderer would take it this frame: kind, screen rect (after GUI.matrix), text/texture.
		public sealed class Element
		{
			public string kind;
			public Rect rect;
			public string text;
			public Texture image;
			public Color color;
			public int depth;
			public override string ToString() { return kind + " " + rect + " \"" + text + "\"" + (image != null ? " [" + image.name + "]" : ""); }
		}

		static readonly List<Element> drawn = new List<Element>();
		static int drawnFrame = -1;
		static GUISkin _skin;

		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static bool enabled = true;
		public static bool changed;
		public static int depth;
		public static string tooltip = "";
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static GUISkin skin {
			get {
				if (_skin == null)
					_skin = new GUISkin();
				return _skin;
			}
			set { _skin = value; }
		}

		internal static void ResetState()
		{
			color = backgroundColor = contentColor = Color.white;
			enabled = true;
			changed = false;
			depth = 0;
			tooltip = "";
			matrix = Matrix4x4.identity;
			_skin = null;
			drawn.Clear();
			drawnFrame = -1;
			groups.Clear();
			GUILayout.ResetLayout();
		}

		// What was placed in the current frame's OnGUI calls (cleared when a new frame begins).
		public static List<Element> Drawn {
			get {
				NewFrameCheck();
				return drawn;
			}
		}

		static void NewFrameCheck()
		{
			if (drawnFrame != Time.frameCount) {
				drawnFrame = Time.frameCount;
				drawn.Clear();
				GUILayout.ResetLayout();
			}
		}

		// The GUI rect in screen pixels (top-left origin) after GUI.matrix.
		internal static Rect ToScreen(Rect r)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x, r.y, 0));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.x + r.width, r.y + r.height, 0));
			return Rect.MinMaxRect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y));
		}

		internal static void Record(string kind, Rect position, string text, Texture image)
		{
			NewFrameCheck();
			Element e = new Element();
			e.kind = kind;
			e.rect = ToScreen(position);
			e.text = text ?? "";
			e.image = image;
			e.color = color;
			e.depth = depth;
			drawn.Add(e);
		}

		// The pointer in GUI coordinates: Unity's GUI has y down from the top of the screen, then GUI.matrix.
		internal static Vector2 PointerInGUI()
		{
			Vector3 m = Input.mousePosition;
			Vector3 gui = new Vector3(m.x, Screen.height - m.y, 0);
			Vector3 local = matrix.inverse.MultiplyPoint3x4(gui);
			return new Vector2(local.x, local.y);
		}

		// A click: the mouse button released this frame inside the rect (while the GUI is enabled).
		internal static bool Clicked(Rect position)
		{
			return enabled && Input.GetMouseButtonUp(0) && position.Contains(PointerInGUI());
		}

		internal static bool Held(Rect position)
		{
			return enabled && Input.GetMouseButton(0) && position.Contains(PointerInGUI());
		}

		static string Text(GUIContent c) { return c != null ? c.text : ""; }
		static Texture Image(GUIContent c) { return c != null ? c.image : null; }

		public static void Label(Rect position, string text) { Label(position, new GUIContent(text), skin.label); }
		public static void Label(Rect position, Texture image) { Label(position, new GUIContent(image), skin.label); }
		public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, new GUIContent(image), style); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("label", position, Text(content), Image(content)); }

		public static void Box(Rect position, string text) { Box(position, new GUIContent(text), skin.box); }
		public static void Box(Rect position, Texture image) { Box(position, new GUIContent(image), skin.box); }
		public static void Box(Rect position, GUIContent content) { Box(position, content, skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Box(position, new GUIContent(image), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Record("box", position, Text(content), Image(content)); }

		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), skin.button); }
		public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image), skin.button); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, new GUIContent(image), style); }

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			Record("button", position, Text(content), Image(content));
			bool clicked = Clicked(position);
			if (clicked)
				changed = true;
			return clicked;
		}

		public static bool RepeatButton(Rect position, string text) { return RepeatButton(position, new GUIContent(text), skin.button); }
		public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style)
		{
			Record("repeatbutton", position, Text(content), Image(content));
			return Held(position);
		}

		public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, new GUIContent(text), skin.toggle); }
		public static bool Toggle(Rect position, bool value, GUIContent content) { return Toggle(position, value, content, skin.toggle); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, new GUIContent(text), style); }

		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
		{
			Record("toggle", position, (value ? "[x] " : "[ ] ") + Text(content), Image(content));
			if (Clicked(position)) {
				changed = true;
				return !value;
			}
			return value;
		}

		// Text input has no keyboard here: the text stays as given.
		public static string TextField(Rect position, string text) { Record("textfield", position, text, null); return text; }
		public static string TextField(Rect position, string text, int maxLength) { return TextField(position, text); }
		public static string TextField(Rect position, string text, GUIStyle style) { return TextField(position, text); }
		public static string TextArea(Rect position, string text) { Record("textarea", position, text, null); return text; }
		public static string PasswordField(Rect position, string password, char maskChar) { Record("passwordfield", position, new string(maskChar, (password ?? "").Length), null); return password; }

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Record("hslider", position, value.ToString(System.Globalization.CultureInfo.InvariantCulture), null);
			if (Held(position) && position.width > 0f) {
				float t = Mathf.Clamp01((PointerInGUI().x - position.x) / position.width);
				float v = leftValue + (rightValue - leftValue) * t;
				if (v != value) changed = true;
				return v;
			}
			return value;
		}

		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue)
		{
			Record("vslider", position, value.ToString(System.Globalization.CultureInfo.InvariantCulture), null);
			if (Held(position) && position.height > 0f) {
				float t = Mathf.Clamp01((PointerInGUI().y - position.y) / position.height);
				float v = topValue + (bottomValue - topValue) * t;
				if (v != value) changed = true;
				return v;
			}
			return value;
		}

		public static int Toolbar(Rect position, int selected, string[] texts)
		{
			int n = texts != null ? texts.Length : 0;
			for (int i = 0; i < n; i++) {
				Rect r = new Rect(position.x + position.width * i / n, position.y, position.width / n, position.height);
				if (Button(r, texts[i]))
					selected = i;
			}
			return selected;
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			int n = texts != null ? texts.Length : 0;
			xCount = Math.Max(1, xCount);
			int rows = Math.Max(1, (n + xCount - 1) / xCount);
			for (int i = 0; i < n; i++) {
				Rect r = new Rect(position.x + position.width * (i % xCount) / xCount, position.y + position.height * (i / xCount) / rows, position.width / xCount, position.height / rows);
				if (Button(r, texts[i]))
					selected = i;
			}
			return selected;
		}

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image, scaleMode, alphaBlend, 0f); }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			if (image == null) {
				Debug.LogError("Texture is null");
				return;
			}
			Record("texture", Fit(position, image, scaleMode, imageAspect), "", image);
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { DrawTexture(position, image); }

		// Where a texture lands in the rect under the scale mode.
		static Rect Fit(Rect r, Texture image, ScaleMode mode, float imageAspect)
		{
			float aspect = imageAspect > 0f ? imageAspect : (image.height > 0 ? (float)image.width / image.height : 1f);
			if (mode == ScaleMode.StretchToFill || r.height <= 0f)
				return r;
			float rectAspect = r.width / r.height;
			bool fitWidth = mode == ScaleMode.ScaleToFit ? aspect > rectAspect : aspect < rectAspect;
			if (fitWidth) {
				float h = r.width / aspect;
				return new Rect(r.x, r.y + (r.height - h) * 0.5f, r.width, h);
			}
			float w = r.height * aspect;
			return new Rect(r.x + (r.width - w) * 0.5f, r.y, w, r.height);
		}

		static readonly Stack<Matrix4x4> groups = new Stack<Matrix4x4>();

		// Groups and scroll views shift what is inside them.
		public static void BeginGroup(Rect position) { BeginGroup(position, GUIContent.none, GUIStyle.none); }
		public static void BeginGroup(Rect position, GUIStyle style) { BeginGroup(position, GUIContent.none, style); }

		public static void BeginGroup(Rect position, GUIContent content, GUIStyle style)
		{
			groups.Push(matrix);
			matrix = matrix * Matrix4x4.TRS(new Vector3(position.x, position.y, 0), Quaternion.identity, Vector3.one);
		}

		public static void EndGroup()
		{
			if (groups.Count > 0)
				matrix = groups.Pop();
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			groups.Push(matrix);
			matrix = matrix * Matrix4x4.TRS(new Vector3(position.x - scrollPosition.x, position.y - scrollPosition.y, 0), Quaternion.identity, Vector3.one);
			return scrollPosition;
		}

		public static void EndScrollView() { EndGroup(); }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Record("window", clientRect, text, null);
			BeginGroup(clientRect);
			if (func != null)
				func(id);
			EndGroup();
			return clientRect;
		}

		public delegate void WindowFunction(int id);

		public static void DragWindow() {}
		public static void DragWindow(Rect position) {}
		public static void FocusControl(string name) {}
		public static void SetNextControlName(string name) {}
		public static string GetNameOfFocusedControl() { return ""; }
	}

	public class GUILayout
	{
		// Plain automatic layout: elements stack down the screen (across inside a horizontal group).
		sealed class Group
		{
			public bool horizontal;
			public float x, y;          // where the next element goes
			public float startX, startY;
			public float extent;        // the tallest (horizontal) / widest (vertical) element so far
		}

		static readonly Stack<Group> stack = new Stack<Group>();
		static Group current = NewRoot();
		const float Spacing = 4f;

		static Group NewRoot()
		{
			Group g = new Group();
			return g;
		}

		internal static void ResetLayout()
		{
			stack.Clear();
			current = NewRoot();
		}

		static void Touch()
		{
			// GUI.Drawn's frame check also resets the layout at the start of a frame.
			var unused = GUI.Drawn;
		}

		static Rect Place(GUIContent content, GUIStyle style, GUILayoutOption[] options)
		{
			Touch();
			Vector2 size = (style ?? new GUIStyle()).CalcSize(content);
			if (options != null)
				foreach (GUILayoutOption o in options) {
					if (o.kind == "width" || o.kind == "minwidth") size.x = o.value;
					if (o.kind == "height" || o.kind == "minheight") size.y = o.value;
				}
			Rect r = new Rect(current.x, current.y, size.x, size.y);
			Advance(size);
			return r;
		}

		static void Advance(Vector2 size)
		{
			if (current.horizontal) {
				current.x += size.x + Spacing;
				current.extent = Math.Max(current.extent, size.y);
			}
			else {
				current.y += size.y + Spacing;
				current.extent = Math.Max(current.extent, size.x);
			}
		}

		public static GUILayoutOption Width(float width) { return new GUILayoutOption("width", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("height", height); }
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption("minwidth", w); }
		public static GUILayoutOption MinHeight(float h) { return new GUILayoutOption("minheight", h); }
		public static GUILayoutOption MaxWidth(float w) { return new GUILayoutOption("maxwidth", w); }
		public static GUILayoutOption MaxHeight(float h) { return new GUILayoutOption("maxheight", h); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("expandwidth", expand ? 1 : 0); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("expandheight", expand ? 1 : 0); }

		public static void Label(string text, params GUILayoutOption[] options) { Label(new GUIContent(text), GUI.skin.label, options); }
		public static void Label(Texture image, params GUILayoutOption[] options) { Label(new GUIContent(image), GUI.skin.label, options); }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { Label(content, GUI.skin.label, options); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(new GUIContent(text), style, options); }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(Place(content, style, options), content, style); }

		public static void Box(string text, params GUILayoutOption[] options) { Box(new GUIContent(text), GUI.skin.box, options); }
		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Box(Place(content, style, options), content, style); }

		public static bool Button(string text, params GUILayoutOption[] options) { return Button(new GUIContent(text), GUI.skin.button, options); }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return Button(new GUIContent(image), GUI.skin.button, options); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return Button(content, GUI.skin.button, options); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(new GUIContent(text), style, options); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(Place(content, style, options), content, style); }

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { GUIContent c = new GUIContent(text); return GUI.Toggle(Place(c, GUI.skin.toggle, options), value, c, GUI.skin.toggle); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.TextField(Place(new GUIContent(text), GUI.skin.textField, options), text); }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return GUI.HorizontalSlider(Place(new GUIContent(""), GUI.skin.horizontalSlider, options), value, leftValue, rightValue); }

		public static void Space(float pixels)
		{
			Touch();
			Advance(current.horizontal ? new Vector2(pixels - Spacing, 0) : new Vector2(0, pixels - Spacing));
		}

		public static void FlexibleSpace() { Touch(); }

		static void Begin(bool horizontal, GUILayoutOption[] options)
		{
			Touch();
			stack.Push(current);
			Group g = new Group();
			g.horizontal = horizontal;
			g.x = g.startX = current.x;
			g.y = g.startY = current.y;
			current = g;
		}

		static void End()
		{
			Group g = current;
			current = stack.Count > 0 ? stack.Pop() : NewRoot();
			Vector2 size = g.horizontal ? new Vector2(g.x - g.startX, g.extent) : new Vector2(g.extent, g.y - g.startY);
			Advance(size);
		}

		public static void BeginHorizontal(params GUILayoutOption[] options) { Begin(true, options); }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { Begin(true, options); }
		public static void EndHorizontal() { End(); }
		public static void BeginVertical(params GUILayoutOption[] options) { Begin(false, options); }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { Begin(false, options); }
		public static void EndVertical() { End(); }

		// An area places its layout at its rect.
		public static void BeginArea(Rect screenRect)
		{
			Touch();
			stack.Push(current);
			Group g = new Group();
			g.x = g.startX = screenRect.x;
			g.y = g.startY = screenRect.y;
			current = g;
		}

		public static void BeginArea(Rect screenRect, string text) { BeginArea(screenRect); }
		public static void BeginArea(Rect screenRect, GUIStyle style) { BeginArea(screenRect); }
		public static void EndArea() { current = stack.Count > 0 ? stack.Pop() : NewRoot(); }

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { Begin(false, options); return scrollPosition; }
		public static void EndScrollView() { End(); }
	}
}
