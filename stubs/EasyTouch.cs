// Stand-in for EasyTouch (Hedgehog Team's touch gesture library for Unity): the EasyTouch component, its static
// gesture events and the messages to the object under the finger, and the Gesture they carry.
//
// One EasyTouch component per scene (on any object) reads the pointer (mouse == the one finger) in its Update:
// - press: the object under the finger is picked by a raycast through Camera.main (layers in pickableLayers);
//   On_TouchStart.
// - every frame the finger is down (the press frame included): On_TouchDown, and the message On_TouchDown to the
//   picked object.
// - once the finger has travelled moveThreshold pixels from where it pressed: with a picked object, On_DragStart
//   and then On_Drag every following frame while down (events and messages to the picked object); with nothing
//   picked, On_SwipeStart and then On_Swipe every frame while down.
// - release: On_DragEnd (event and message) or On_SwipeEnd, then On_TouchUp, and On_SimpleTap when the finger
//   neither dragged nor swiped and was down less than longTapTime seconds.
// SetEnabled(false) stops all of it (a touch in progress is dropped without end events) until SetEnabled(true);
// a touch already down then is ignored until the next press. Handlers of destroyed objects are skipped.
using System;
using UnityEngine;

/// <summary>What a gesture event carries.</summary>
public class Gesture {
	public int fingerIndex;
	/// <summary>Fingers on the screen (1 while the finger is down).</summary>
	public int touchCount;
	/// <summary>Where the finger is (screen pixels).</summary>
	public Vector2 position;
	/// <summary>Where the finger was pressed.</summary>
	public Vector2 startPosition;
	/// <summary>Movement since the previous frame (pixels).</summary>
	public Vector2 deltaPosition;
	/// <summary>Seconds since the previous frame.</summary>
	public float deltaTime;
	/// <summary>Seconds since the press.</summary>
	public float actionTime;
	/// <summary>During a swipe or drag, this frame's movement; at its end, the whole movement from the press.</summary>
	public Vector2 swipeVector;
	/// <summary>Distance from the press (pixels).</summary>
	public float swipeLength;
	/// <summary>The main direction of the movement from the press.</summary>
	public EasyTouch.SwipeType swipe;
	/// <summary>The object picked at the press (null when none).</summary>
	public GameObject pickObject;
	
	/// <summary>The finger's point at distance z in front of the main camera, in world space.</summary>
	public Vector3 GetTouchToWordlPoint (float z) {
		Camera cam = Camera.main;
		if (cam == null) return new Vector3(position.x, position.y, z);
		return cam.ScreenToWorldPoint(new Vector3(position.x, position.y, z));
	}
}

public class EasyTouch : MonoBehaviour {
	public enum SwipeType { None, Left, Right, Up, Down }
	
	public delegate void TouchStartHandler (Gesture gesture);
	public delegate void TouchDownHandler (Gesture gesture);
	public delegate void TouchUpHandler (Gesture gesture);
	public delegate void SimpleTapHandler (Gesture gesture);
	public delegate void DragStartHandler (Gesture gesture);
	public delegate void DragHandler (Gesture gesture);
	public delegate void DragEndHandler (Gesture gesture);
	public delegate void SwipeStartHandler (Gesture gesture);
	public delegate void SwipeHandler (Gesture gesture);
	public delegate void SwipeEndHandler (Gesture gesture);
	
	public static event TouchStartHandler On_TouchStart;
	public static event TouchDownHandler On_TouchDown;
	public static event TouchUpHandler On_TouchUp;
	public static event SimpleTapHandler On_SimpleTap;
	public static event DragStartHandler On_DragStart;
	public static event DragHandler On_Drag;
	public static event DragEndHandler On_DragEnd;
	public static event SwipeStartHandler On_SwipeStart;
	public static event SwipeHandler On_Swipe;
	public static event SwipeEndHandler On_SwipeEnd;
	
	/// <summary>The scene's EasyTouch.</summary>
	public static EasyTouch instance;
	
	public bool enable = true;
	/// <summary>Layers that the pick at the press can hit.</summary>
	public LayerMask pickableLayers = -1;
	/// <summary>Pixels the finger must travel from the press before a drag or swipe starts.</summary>
	public float moveThreshold = 5f;
	/// <summary>A press held this long or longer is not a simple tap.</summary>
	public float longTapTime = 1f;
	
	bool mTouching;
	bool mMoving;
	bool mDragging;
	Vector2 mStartPos;
	Vector2 mLastPos;
	float mStartTime;
	GameObject mPicked;
	
	/// <summary>Host.Reset destroys every object without messages: the handlers' owners are all gone.</summary>
	static EasyTouch () {
		Host.OnReset += () => {
			On_TouchStart = null; On_TouchDown = null; On_TouchUp = null; On_SimpleTap = null;
			On_DragStart = null; On_Drag = null; On_DragEnd = null;
			On_SwipeStart = null; On_Swipe = null; On_SwipeEnd = null;
			instance = null;
		};
	}
	
	void Awake () {
		instance = this;
	}
	
	void OnDestroy () {
		if (instance == this) instance = null;
	}
	
	public static void SetEnabled (bool enable) {
		EasyTouch et = instance;
		if (et == null) et = FindObjectOfType(typeof(EasyTouch)) as EasyTouch;
		if (et == null) return;
		et.enable = enable;
		if (!enable) et.mTouching = false;
	}
	
	public static bool GetEnabled () {
		EasyTouch et = instance;
		return et != null && et.enable;
	}
	
	void Update () {
		if (!enable) {
			mTouching = false;
			return;
		}
		Vector3 mp = Input.mousePosition;
		Vector2 pos = new Vector2(mp.x, mp.y);
		
		if (Input.GetMouseButtonDown(0) && !mTouching) {
			mTouching = true;
			mMoving = false;
			mDragging = false;
			mStartPos = pos;
			mLastPos = pos;
			mStartTime = Time.time;
			mPicked = Pick(pos);
			Gesture g = Make(pos, Vector2.zero, false);
			Raise(On_TouchStart, h => ((TouchStartHandler)h)(g));
		}
		if (!mTouching) return;
		
		Vector2 delta = pos - mLastPos;
		if (Input.GetMouseButton(0)) {
			Gesture down = Make(pos, delta, false);
			Raise(On_TouchDown, h => ((TouchDownHandler)h)(down));
			SendToPicked("On_TouchDown", Make(pos, delta, false));
			if (!enable || !mTouching) return;
			
			if (!mMoving && (pos - mStartPos).magnitude >= moveThreshold) {
				mMoving = true;
				mDragging = mPicked != null;
				Gesture start = Make(pos, delta, false);
				if (mDragging) {
					Raise(On_DragStart, h => ((DragStartHandler)h)(start));
					SendToPicked("On_DragStart", Make(pos, delta, false));
				}
				else {
					Raise(On_SwipeStart, h => ((SwipeStartHandler)h)(start));
				}
				if (!enable || !mTouching) return;
			}
			if (mMoving) {
				Gesture move = Make(pos, delta, false);
				if (mDragging) {
					Raise(On_Drag, h => ((DragHandler)h)(move));
					SendToPicked("On_Drag", Make(pos, delta, false));
				}
				else {
					Raise(On_Swipe, h => ((SwipeHandler)h)(move));
				}
			}
		}
		if (Input.GetMouseButtonUp(0) && mTouching) {
			mTouching = false;
			Gesture end = Make(pos, delta, true);
			if (mMoving) {
				if (mDragging) {
					Raise(On_DragEnd, h => ((DragEndHandler)h)(end));
					SendToPicked("On_DragEnd", Make(pos, delta, true));
				}
				else {
					Raise(On_SwipeEnd, h => ((SwipeEndHandler)h)(end));
				}
			}
			Gesture up = Make(pos, delta, true);
			Raise(On_TouchUp, h => ((TouchUpHandler)h)(up));
			if (!mMoving && Time.time - mStartTime < longTapTime) {
				Gesture tap = Make(pos, delta, true);
				Raise(On_SimpleTap, h => ((SimpleTapHandler)h)(tap));
			}
		}
		mLastPos = pos;
	}
	
	GameObject Pick (Vector2 pos) {
		Camera cam = Camera.main;
		if (cam == null) return null;
		Ray ray = cam.ScreenPointToRay(new Vector3(pos.x, pos.y, 0f));
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, float.PositiveInfinity, pickableLayers.value) && hit.collider != null && hit.collider.enabled) {
			return hit.collider.gameObject;
		}
		return null;
	}
	
	Gesture Make (Vector2 pos, Vector2 delta, bool isEnd) {
		Gesture g = new Gesture();
		g.fingerIndex = 0;
		g.touchCount = 1;
		g.position = pos;
		g.startPosition = mStartPos;
		g.deltaPosition = delta;
		g.deltaTime = Time.deltaTime;
		g.actionTime = Time.time - mStartTime;
		Vector2 whole = pos - mStartPos;
		g.swipeVector = isEnd ? whole : delta;
		g.swipeLength = whole.magnitude;
		if (whole == Vector2.zero) g.swipe = SwipeType.None;
		else if (Mathf.Abs(whole.x) >= Mathf.Abs(whole.y)) g.swipe = whole.x > 0f ? SwipeType.Right : SwipeType.Left;
		else g.swipe = whole.y > 0f ? SwipeType.Up : SwipeType.Down;
		g.pickObject = mPicked != null ? mPicked : null;
		return g;
	}
	
	void SendToPicked (string message, Gesture g) {
		if (mPicked != null) mPicked.SendMessage(message, g, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>Calls each handler, skipping those whose object has been destroyed.</summary>
	static void Raise (Delegate list, Action<Delegate> call) {
		if (list == null) return;
		foreach (Delegate h in list.GetInvocationList()) {
			UnityEngine.Object owner = h.Target as UnityEngine.Object;
			if (h.Target is UnityEngine.Object && owner == null) continue;
			call(h);
		}
	}
}
