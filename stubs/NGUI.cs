// Stand-in for NGUI (Tasharen Entertainment's GUI library for Unity): the event camera UICamera, the widgets,
// UIPanel, UIAnchor, UIDraggablePanel with UIDragPanelContents, SpringPanel, Localization, the button scripts and
// UIButtonMessage (a scene's wiring of a button to a method).
// The tweens are in NGUITweens.cs. Only the members that the game's scripts use, doing the work from their input.
//
// How a scene uses it:
// - UICamera goes on the GUI camera's GameObject (the one that has the Camera). Each frame the first enabled
//   UICamera turns the pointer (mouse == the finger) into messages sent by SendMessage to the object whose
//   collider is under the pointer: OnPress(true) on press, OnDrag(Vector2 screenDelta) while the pressed pointer
//   moves (after it has travelled dragThreshold pixels), OnPress(false) on release and OnClick when released over
//   the pressed object without having travelled clickThreshold pixels. Every UICamera's camera is raycast,
//   highest camera depth first, against colliders in layers that are in both eventReceiverMask and the camera's
//   cullingMask; a UICamera whose useMouse and useTouch are both false hits nothing (its objects get nothing).
// - Widgets (UILabel, UISprite, UISlicedSprite, UITexture) draw nothing here: they keep color/alpha, text,
//   spriteName and mainTexture for a screen print.
// - UIDraggablePanel goes on the object that also has the UIPanel; the content's colliders (children) either carry
//   UIDragPanelContents or get the panel found among their parents: their press and drag move the panel.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The event camera: turns pointer input into OnPress / OnDrag / OnClick messages.</summary>
public class UICamera : MonoBehaviour {
	/// <summary>The state of the one pointer (the mouse, which is the finger).</summary>
	public class MouseOrTouch {
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public bool dragStarted;
	}
	
	public bool useMouse = true;
	public bool useTouch = true;
	public LayerMask eventReceiverMask = -1;
	/// <summary>Ray length; 0 or less means the camera's far clip distance.</summary>
	public float rangeDistance = -1f;
	/// <summary>Pixels the pressed pointer must travel before OnDrag messages start.</summary>
	public float dragThreshold = 4f;
	/// <summary>A release after travelling this many pixels or more is not a click.</summary>
	public float clickThreshold = 10f;
	
	/// <summary>The UICamera whose camera found the object of the message being sent.</summary>
	public static UICamera current;
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	public static RaycastHit lastHit;
	/// <summary>The object under the pointer this frame (null when none).</summary>
	public static GameObject hoveredObject;
	public static Vector2 lastTouchPosition;
	
	static List<UICamera> mList = new List<UICamera>();
	static MouseOrTouch mTouch = new MouseOrTouch();
	static UICamera mPressedBy;
	static bool mHaveLastPos;
	
	static UICamera () {
		Host.OnReset += () => {
			mList.Clear();
			mTouch = new MouseOrTouch();
			mPressedBy = null;
			mHaveLastPos = false;
			current = null;
			currentCamera = null;
			currentTouch = null;
			lastHit = new RaycastHit();
			hoveredObject = null;
		};
	}
	
	public Camera cachedCamera { get { return GetComponent<Camera>(); } }
	
	bool allowsInput { get { return useMouse || useTouch; } }
	
	void Awake () {
		mList.RemoveAll(c => c == null);
		if (!mList.Contains(this)) mList.Add(this);
		if (mList.Count == 1) {
			// A fresh set of cameras (first scene or after everything was destroyed): forget the old pointer.
			mTouch = new MouseOrTouch();
			mPressedBy = null;
			mHaveLastPos = false;
		}
	}
	
	void OnDestroy () {
		mList.Remove(this);
	}
	
	/// <summary>The UICamera that processes the input this frame: the first live, enabled, active one.</summary>
	static UICamera Processor () {
		mList.RemoveAll(c => c == null);
		foreach (UICamera c in mList) {
			if (c.enabled && c.gameObject.activeInHierarchy) return c;
		}
		return null;
	}
	
	void Update () {
		if (Processor() != this) return;
		ProcessPointer();
	}
	
	/// <summary>Raycasts every allowing UICamera, highest depth first; returns the first object hit.</summary>
	static GameObject Raycast (Vector2 screenPos, out UICamera by) {
		by = null;
		List<UICamera> cams = new List<UICamera>();
		foreach (UICamera c in mList) {
			if (c == null || !c.enabled || !c.gameObject.activeInHierarchy || !c.allowsInput) continue;
			Camera cam = c.cachedCamera;
			if (cam == null || !cam.enabled) continue;
			cams.Add(c);
		}
		cams.Sort((a, b) => b.cachedCamera.depth.CompareTo(a.cachedCamera.depth));
		foreach (UICamera c in cams) {
			Camera cam = c.cachedCamera;
			Ray ray = cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
			float dist = c.rangeDistance > 0f ? c.rangeDistance : cam.farClipPlane - cam.nearClipPlane;
			int mask = cam.cullingMask & c.eventReceiverMask.value;
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, dist, mask)) {
				if (hit.collider == null || !hit.collider.enabled) continue;
				lastHit = hit;
				by = c;
				return hit.collider.gameObject;
			}
		}
		return null;
	}
	
	void ProcessPointer () {
		Vector3 mp = Input.mousePosition;
		Vector2 pos = new Vector2(mp.x, mp.y);
		mTouch.delta = mHaveLastPos ? pos - mTouch.pos : Vector2.zero;
		mTouch.pos = pos;
		mHaveLastPos = true;
		lastTouchPosition = pos;
		currentTouch = mTouch;
		
		UICamera hitBy;
		GameObject hit = Raycast(pos, out hitBy);
		hoveredObject = hit;
		mTouch.current = hit;
		
		if (Input.GetMouseButtonDown(0)) {
			mTouch.pressed = hit;
			mPressedBy = hitBy;
			mTouch.totalDelta = Vector2.zero;
			mTouch.dragStarted = false;
			if (hit != null) Notify(hitBy, hit, "OnPress", true);
		}
		else if (Input.GetMouseButton(0) && mTouch.pressed != null && mTouch.delta != Vector2.zero) {
			mTouch.totalDelta += mTouch.delta;
			if (PressAllowed()) {
				if (!mTouch.dragStarted && mTouch.totalDelta.magnitude >= dragThreshold) {
					mTouch.dragStarted = true;
					// The first drag message carries all the travel so far, so the content follows the finger exactly.
					Notify(mPressedBy, mTouch.pressed, "OnDrag", mTouch.totalDelta);
				}
				else if (mTouch.dragStarted) {
					Notify(mPressedBy, mTouch.pressed, "OnDrag", mTouch.delta);
				}
			}
		}
		
		if (Input.GetMouseButtonUp(0)) {
			GameObject pressed = mTouch.pressed;
			mTouch.pressed = null;
			if (pressed != null && PressAllowed()) {
				Notify(mPressedBy, pressed, "OnPress", false);
				if (pressed == hit && mTouch.totalDelta.magnitude < clickThreshold) {
					Notify(mPressedBy, pressed, "OnClick", null);
				}
			}
			mPressedBy = null;
			mTouch.dragStarted = false;
		}
		currentTouch = null;
	}
	
	static bool PressAllowed () {
		return mPressedBy != null && mPressedBy.enabled && mPressedBy.allowsInput;
	}
	
	/// <summary>Sends the message; press and drag also reach a draggable panel among the object's parents
	/// when the object has no UIDragPanelContents of its own.</summary>
	static void Notify (UICamera by, GameObject go, string funcName, object param) {
		if (go == null) return;
		current = by;
		currentCamera = by != null ? by.cachedCamera : null;
		currentTouch = mTouch;
		if (param == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
		
		if (go != null && (funcName == "OnPress" || funcName == "OnDrag") && go.GetComponent<UIDragPanelContents>() == null) {
			UIDraggablePanel panel = UIDragPanelContents.FindPanel(go.transform);
			if (panel != null && panel.enabled) {
				if (funcName == "OnPress") panel.Press((bool)param);
				else panel.Drag((Vector2)param);
			}
		}
	}
}

/// <summary>Base of the widgets: colour (with its alpha) and depth; nothing is drawn.</summary>
public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public int depth;
	
	public float alpha {
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISprite : UIWidget {
	public string spriteName;
}

public class UISlicedSprite : UISprite {
}

public class UITexture : UIWidget {
	public Texture mainTexture;
}

/// <summary>A panel: its clip range (x, y centre offset in the panel's space; z, w size).</summary>
public class UIPanel : MonoBehaviour {
	public Vector4 clipRange;
	
	public Transform cachedTransform { get { return transform; } }
	
	/// <summary>Moves the panel by an offset in its parent's space while its clip window stays where it
	/// was, so the content slides through the window.</summary>
	public void MoveContent (Vector3 offset) {
		Transform t = transform;
		t.localPosition = t.localPosition + offset;
		Vector3 s = t.localScale;
		Vector4 cr = clipRange;
		cr.x -= s.x != 0f ? offset.x / s.x : offset.x;
		cr.y -= s.y != 0f ? offset.y / s.y : offset.y;
		clipRange = cr;
	}
}

/// <summary>Keeps the object at a side of uiCamera's view (viewport point of the side plus relativeOffset,
/// at the object's current depth). Does nothing while disabled or without a camera.</summary>
public class UIAnchor : MonoBehaviour {
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
	
	public Camera uiCamera;
	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;
	
	void Update () {
		if (uiCamera == null) return;
		Vector2 vp;
		switch (side) {
			case Side.BottomLeft: vp = new Vector2(0f, 0f); break;
			case Side.Left: vp = new Vector2(0f, 0.5f); break;
			case Side.TopLeft: vp = new Vector2(0f, 1f); break;
			case Side.Top: vp = new Vector2(0.5f, 1f); break;
			case Side.TopRight: vp = new Vector2(1f, 1f); break;
			case Side.Right: vp = new Vector2(1f, 0.5f); break;
			case Side.BottomRight: vp = new Vector2(1f, 0f); break;
			case Side.Bottom: vp = new Vector2(0.5f, 0f); break;
			default: vp = new Vector2(0.5f, 0.5f); break;
		}
		vp += relativeOffset;
		float depth = uiCamera.WorldToViewportPoint(transform.position).z;
		transform.position = uiCamera.ViewportToWorldPoint(new Vector3(vp.x, vp.y, depth));
	}
}

/// <summary>A panel whose content is dragged by the finger along the axes that scale lets through.</summary>
public class UIDraggablePanel : MonoBehaviour {
	public delegate void OnDragFinished ();
	
	/// <summary>Per-axis factor of the drag: (1,0,0) scrolls horizontally only.</summary>
	public Vector3 scale = Vector3.one;
	/// <summary>Called when a press that dragged the content is released.</summary>
	public OnDragFinished onDragFinished;
	
	bool mPressed;
	bool mDragged;
	
	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	
	public bool isDragging { get { return mPressed && mDragged; } }
	
	public void Press (bool pressed) {
		if (!enabled) return;
		if (pressed) {
			// The finger takes over from any spring that is easing the panel.
			SpringPanel sp = GetComponent<SpringPanel>();
			if (sp != null) sp.enabled = false;
			mPressed = true;
			mDragged = false;
		}
		else {
			bool dragged = mPressed && mDragged;
			mPressed = false;
			mDragged = false;
			if (dragged && onDragFinished != null) onDragFinished();
		}
	}
	
	/// <summary>Moves the panel by a screen delta, turned into the parent's space through the camera that
	/// delivered the drag (UICamera.currentCamera; without one, pixels are taken as units).</summary>
	public void Drag (Vector2 screenDelta) {
		if (!enabled || !mPressed) return;
		mDragged = true;
		Vector3 offset;
		Camera cam = UICamera.currentCamera;
		Transform t = transform;
		if (cam != null) {
			Vector3 sp = cam.WorldToScreenPoint(t.position);
			Vector3 w0 = cam.ScreenToWorldPoint(sp);
			Vector3 w1 = cam.ScreenToWorldPoint(new Vector3(sp.x + screenDelta.x, sp.y + screenDelta.y, sp.z));
			offset = t.parent != null ? t.parent.InverseTransformPoint(w1) - t.parent.InverseTransformPoint(w0) : w1 - w0;
		}
		else {
			offset = new Vector3(screenDelta.x, screenDelta.y, 0f);
		}
		offset = new Vector3(offset.x * scale.x, offset.y * scale.y, offset.z * scale.z);
		MoveRelative(offset);
	}
	
	/// <summary>Moves the panel (and its content) by an offset in the parent's space.</summary>
	public void MoveRelative (Vector3 relative) {
		UIPanel p = panel;
		if (p != null) p.MoveContent(relative);
		else transform.localPosition = transform.localPosition + relative;
	}
}

/// <summary>Put on the content's colliders: their press and drag drive the draggable panel.</summary>
public class UIDragPanelContents : MonoBehaviour {
	/// <summary>The panel to drive; when null, the first UIDraggablePanel among the object and its parents.</summary>
	public UIDraggablePanel draggablePanel;
	
	public static UIDraggablePanel FindPanel (Transform t) {
		while (t != null) {
			UIDraggablePanel p = t.GetComponent<UIDraggablePanel>();
			if (p != null) return p;
			t = t.parent;
		}
		return null;
	}
	
	UIDraggablePanel Panel () {
		if (draggablePanel == null) draggablePanel = FindPanel(transform);
		return draggablePanel;
	}
	
	void OnPress (bool pressed) {
		UIDraggablePanel p = Panel();
		if (enabled && p != null) p.Press(pressed);
	}
	
	void OnDrag (Vector2 delta) {
		UIDraggablePanel p = Panel();
		if (enabled && p != null) p.Drag(delta);
	}
}

/// <summary>Eases a panel's local position to a target, a fraction set by strength every second, moving its
/// clip window with it as a drag does; disables itself on arrival and calls onFinished.</summary>
public class SpringPanel : MonoBehaviour {
	public delegate void OnFinished ();
	
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;
	
	public static SpringPanel Begin (GameObject go, Vector3 pos, float strength) {
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
	
	void Update () {
		Transform t = transform;
		Vector3 before = t.localPosition;
		float k = 1f - (float)System.Math.Exp(-strength * Time.deltaTime);
		Vector3 after = before + (target - before) * k;
		bool arrived = (target - after).magnitude < 0.01f;
		if (arrived) after = target;
		Vector3 offset = after - before;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.MoveContent(offset);
		else t.localPosition = after;
		if (arrived) {
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}
}

/// <summary>The localized strings: Get returns the entry for a key, else the key itself.</summary>
public class Localization : MonoBehaviour {
	static Localization mInstance;
	
	public string currentLanguage = "Italiano";
	public Dictionary<string, string> entries = new Dictionary<string, string>();
	
	/// <summary>The Localization in the scene, else a new one on an object that outlives scene loads.</summary>
	public static Localization instance {
		get {
			if (mInstance == null) {
				mInstance = FindObjectOfType(typeof(Localization)) as Localization;
				if (mInstance == null) {
					GameObject go = new GameObject("Localization");
					DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}
	
	void Awake () {
		if (mInstance == null) mInstance = this;
	}
	
	void OnDestroy () {
		if (mInstance == this) mInstance = null;
	}
	
	public void Set (string key, string value) {
		entries[key] = value;
	}
	
	/// <summary>Adds the entries of "key = value" lines.</summary>
	public void Load (string text) {
		foreach (string raw in text.Split('\n')) {
			int eq = raw.IndexOf('=');
			if (eq <= 0) continue;
			entries[raw.Substring(0, eq).Trim()] = raw.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}
	
	public string Get (string key) {
		string value;
		if (key != null && entries.TryGetValue(key, out value)) return value;
		return key;
	}
}

/// <summary>Scene wiring: when the button (its collider) is clicked, pressed or released, as trigger says, sends
/// functionName to target (this object when target is null), with the button's GameObject as argument; to target and
/// all its children when includeChildren. Does nothing while disabled.</summary>
public class UIButtonMessage : MonoBehaviour {
	public enum Trigger { OnClick, OnPress, OnRelease }
	
	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;
	
	void OnClick () {
		if (trigger == Trigger.OnClick) Send();
	}
	
	void OnPress (bool isPressed) {
		if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) Send();
	}
	
	void Send () {
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject t = target != null ? target : gameObject;
		if (includeChildren) {
			foreach (Transform child in t.GetComponentsInChildren<Transform>()) {
				child.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		else {
			t.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>NGUI's button script. Nothing here reads its members; the game turns it on and off, and
/// its enabled flag tells whether the button takes clicks.</summary>
public class UIButton : MonoBehaviour {
}

/// <summary>NGUI's press-scaling button script; as UIButton, only its enabled flag matters.</summary>
public class UIButtonScale : MonoBehaviour {
}

/// <summary>NGUI's click-sound button script; as UIButton, only its enabled flag matters.</summary>
public class UIButtonSound : MonoBehaviour {
}
