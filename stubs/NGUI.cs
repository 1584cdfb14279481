// Stand-in for NGUI (a GUI library for Unity): UICamera, the widgets (they keep colour, text, sprite, texture and
// draw nothing), UIPanel, UIAnchor, UIDraggablePanel, SpringPanel, Localization and the button scripts.
using System.Collections.Generic;
using UnityEngine;

// the first enabled one sends OnPress, OnDrag (after 4 pixels) and OnClick (under 10) to the collider under the
// pointer, found through every UICamera's camera, highest depth first (none when useMouse and useTouch are off)
public class UICamera : MonoBehaviour {
	public bool useMouse = true;
	public bool useTouch = true;

	// the camera of the UICamera that found the object of the message being sent
	public static Camera currentCamera;

	static List<UICamera> mList = new List<UICamera>();
	static Vector2 mPos, mTotal;
	static GameObject mPressed;
	static UICamera mPressedBy;
	static bool mHaveLastPos, mDragStarted;

	static UICamera () {
		Host.OnReset += () => { mList.Clear(); Forget(); };
	}

	static void Forget () {
		mPressed = null;
		mPressedBy = null;
		mHaveLastPos = false;
		currentCamera = null;
	}

	bool allowsInput { get { return useMouse || useTouch; } }

	void Awake () {
		mList.RemoveAll(c => c == null);
		mList.Add(this);
		// a fresh set of cameras: forget the old pointer
		if (mList.Count == 1) Forget();
	}

	void OnDestroy () {
		mList.Remove(this);
	}

	void Update () {
		mList.RemoveAll(c => c == null);
		if (mList.Find(c => c.enabled && c.gameObject.activeInHierarchy) == this) ProcessPointer();
	}

	internal static GameObject Raycast (Vector2 screenPos, out UICamera by) {
		by = null;
		List<UICamera> cams = mList.FindAll(c => c.enabled && c.gameObject.activeInHierarchy && c.allowsInput && c.GetComponent<Camera>().enabled);
		cams.Sort((a, b) => b.GetComponent<Camera>().depth.CompareTo(a.GetComponent<Camera>().depth));
		foreach (UICamera c in cams) {
			Camera cam = c.GetComponent<Camera>();
			RaycastHit hit;
			if (Physics.Raycast(cam.ScreenPointToRay(screenPos), out hit, cam.farClipPlane - cam.nearClipPlane, cam.cullingMask) && hit.collider.enabled) {
				by = c;
				return hit.collider.gameObject;
			}
		}
		return null;
	}

	void ProcessPointer () {
		Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		Vector2 delta = mHaveLastPos ? pos - mPos : Vector2.zero;
		mPos = pos;
		mHaveLastPos = true;
		UICamera hitBy;
		GameObject hit = Raycast(pos, out hitBy);

		if (Input.GetMouseButtonDown(0)) {
			mPressed = hit;
			mPressedBy = hitBy;
			mTotal = Vector2.zero;
			mDragStarted = false;
			Notify(hitBy, hit, "OnPress", true);
		}
		else if (Input.GetMouseButton(0) && mPressed != null && delta != Vector2.zero) {
			mTotal += delta;
			if (PressAllowed() && (mDragStarted || mTotal.magnitude >= 4f)) {
				// the first drag message carries all the travel so far, so the content follows the finger exactly
				Notify(mPressedBy, mPressed, "OnDrag", mDragStarted ? delta : mTotal);
				mDragStarted = true;
			}
		}

		if (Input.GetMouseButtonUp(0)) {
			GameObject pressed = mPressed;
			mPressed = null;
			if (pressed != null && PressAllowed()) {
				Notify(mPressedBy, pressed, "OnPress", false);
				if (pressed == hit && mTotal.magnitude < 10f) Notify(mPressedBy, pressed, "OnClick", null);
			}
			mPressedBy = null;
			mDragStarted = false;
		}
	}

	static bool PressAllowed () {
		return mPressedBy != null && mPressedBy.enabled && mPressedBy.allowsInput;
	}

	// press and drag also reach a draggable panel among the object's parents
	static void Notify (UICamera by, GameObject go, string funcName, object param) {
		if (go == null) return;
		currentCamera = by != null ? by.GetComponent<Camera>() : null;
		go.SendMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
		UIDraggablePanel panel = null;
		for (Transform t = go.transform; t != null && panel == null && funcName != "OnClick"; t = t.parent) panel = t.GetComponent<UIDraggablePanel>();
		if (panel != null && panel.enabled) {
			if (funcName == "OnPress") panel.Press((bool)param);
			else panel.Drag((Vector2)param);
		}
	}
}

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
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

// clipRange: x, y the centre offset in the panel's space; z, w the size
public class UIPanel : MonoBehaviour {
	public Vector4 clipRange;

	public Transform cachedTransform { get { return transform; } }

	// moves the panel by an offset in its parent's space while its clip window stays where it was
	public void MoveContent (Vector3 offset) {
		Transform t = transform;
		t.localPosition = t.localPosition + offset;
		clipRange.x -= offset.x / t.localScale.x;
		clipRange.y -= offset.y / t.localScale.y;
	}
}

// keeps the object at a side of uiCamera's view (plus relativeOffset in viewport units) at its current depth
public class UIAnchor : MonoBehaviour {
	public enum Side { Left, Right, Center }

	public Camera uiCamera;
	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;

	void Update () {
		if (uiCamera == null) return;
		Vector2 vp = new Vector2(side == Side.Left ? 0f : side == Side.Right ? 1f : 0.5f, 0.5f) + relativeOffset;
		float depth = uiCamera.WorldToViewportPoint(transform.position).z;
		transform.position = uiCamera.ViewportToWorldPoint(new Vector3(vp.x, vp.y, depth));
	}
}

// a panel whose content the finger drags along the axes that scale lets through
public class UIDraggablePanel : MonoBehaviour {
	public delegate void OnDragFinished ();

	public Vector3 scale = Vector3.one;
	// called when a press that dragged the content is released
	public OnDragFinished onDragFinished;

	bool mPressed, mDragged;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	public void Press (bool pressed) {
		if (pressed) {
			// the finger takes over from a spring easing the panel
			SpringPanel sp = GetComponent<SpringPanel>();
			if (sp != null) sp.enabled = false;
		}
		else if (mPressed && mDragged && onDragFinished != null) onDragFinished();
		mPressed = pressed;
		mDragged = false;
	}

	// a screen delta, turned into the parent's space through the camera that delivered the drag
	public void Drag (Vector2 screenDelta) {
		if (!mPressed) return;
		mDragged = true;
		Camera cam = UICamera.currentCamera;
		Transform t = transform;
		Vector3 sp = cam.WorldToScreenPoint(t.position);
		Vector3 w0 = cam.ScreenToWorldPoint(sp), w1 = cam.ScreenToWorldPoint(sp + (Vector3)screenDelta);
		Vector3 offset = t.parent != null ? t.parent.InverseTransformPoint(w1) - t.parent.InverseTransformPoint(w0) : w1 - w0;
		panel.MoveContent(Vector3.Scale(offset, scale));
	}
}

// eases a panel's local position to a target, a fraction set by strength every second, moving its clip window
// with it as a drag does; disables itself on arrival
public class SpringPanel : MonoBehaviour {
	Vector3 target;
	float strength;

	public static SpringPanel Begin (GameObject go, Vector3 pos, float strength) {
		SpringPanel sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update () {
		Vector3 before = transform.localPosition;
		Vector3 after = before + (target - before) * (1f - (float)System.Math.Exp(-strength * Time.deltaTime));
		bool arrived = (target - after).magnitude < 0.01f;
		GetComponent<UIPanel>().MoveContent((arrived ? target : after) - before);
		if (arrived) enabled = false;
	}
}

// the localized strings: without a language file each key is its own text
public class Localization : MonoBehaviour {
	static Localization mInstance;

	// the Localization in the scene, else a new one on an object that outlives scene loads
	public static Localization instance {
		get {
			if (mInstance == null) mInstance = FindObjectOfType<Localization>();
			if (mInstance == null) {
				GameObject go = new GameObject("Localization");
				DontDestroyOnLoad(go);
				mInstance = go.AddComponent<Localization>();
			}
			return mInstance;
		}
	}

	public string Get (string key) {
		return key;
	}
}

// a click on the button sends functionName to target, with the button as argument, while enabled
public class UIButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName;

	void OnClick () {
		if (enabled) target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

// NGUI's button scripts: only their enabled flag matters (whether the button takes clicks)
public class UIButton : MonoBehaviour {
}

public class UIButtonScale : MonoBehaviour {
}

public class UIButtonSound : MonoBehaviour {
}
