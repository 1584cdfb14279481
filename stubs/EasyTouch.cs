// Stand-in for EasyTouch (a touch gesture library for Unity): the static gesture events and the messages to the
// object picked under the finger (the mouse), and the Gesture they carry.
using System;
using UnityEngine;

public class Gesture {
	public int fingerIndex;
	public int touchCount;
	public Vector2 position;
	public Vector2 startPosition;
	// movement since the previous frame
	public Vector2 deltaPosition;
	public float deltaTime;
	// during a swipe or drag, this frame's movement; at its end, the whole movement from the press
	public Vector2 swipeVector;
	public float swipeLength;
	public GameObject pickObject;

	// the finger's point at distance z in front of the main camera
	public Vector3 GetTouchToWordlPoint (float z) {
		return Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, z));
	}
}

public class EasyTouch : MonoBehaviour {
	public delegate void TouchDownHandler (Gesture gesture);
	public delegate void SimpleTapHandler (Gesture gesture);
	public delegate void SwipeStartHandler (Gesture gesture);
	public delegate void SwipeHandler (Gesture gesture);
	public delegate void SwipeEndHandler (Gesture gesture);

	public static event TouchDownHandler On_TouchDown;
	public static event SimpleTapHandler On_SimpleTap;
	public static event SwipeStartHandler On_SwipeStart;
	public static event SwipeHandler On_Swipe;
	public static event SwipeEndHandler On_SwipeEnd;

	public LayerMask pickableLayers = -1;
	// NGUI mode: a touch that starts on an NGUI widget is left to NGUI
	public bool enabledNGuiMode;

	bool enable = true, mTouching, mMoving;
	Vector2 mStartPos, mLastPos, mPos;
	float mStartTime;
	GameObject mPicked;

	// Host.Reset destroys every object without messages: the handlers' owners are all gone
	static EasyTouch () {
		Host.OnReset += () => { On_TouchDown = null; On_SimpleTap = null; On_SwipeStart = null; On_Swipe = null; On_SwipeEnd = null; };
	}

	public static void SetEnabled (bool enable) {
		EasyTouch et = FindObjectOfType<EasyTouch>();
		if (et == null) return;
		et.enable = enable;
		if (!enable) et.mTouching = false;
	}

	// press: pick; down: On_TouchDown; after 5 pixels: drag messages to the picked object, else swipe events;
	// release: On_DragEnd or On_SwipeEnd, or On_SimpleTap within a second
	void Update () {
		if (!enable) return;
		mPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		UICamera overGui;
		if (Input.GetMouseButtonDown(0) && !mTouching && !(enabledNGuiMode && UICamera.Raycast(mPos, out overGui) != null)) {
			mTouching = true;
			mMoving = false;
			mStartPos = mLastPos = mPos;
			mStartTime = Time.time;
			mPicked = null;
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(mPos), out hit, float.PositiveInfinity, pickableLayers.value & Camera.main.cullingMask) && hit.collider.enabled) {
				mPicked = hit.collider.gameObject;
			}
		}
		if (!mTouching) return;

		if (Input.GetMouseButton(0)) {
			Raise(On_TouchDown, h => ((TouchDownHandler)h)(Make(false)));
			SendToPicked("On_TouchDown", false);
			if (!enable || !mTouching) return;
			if (!mMoving && (mPos - mStartPos).magnitude >= 5f) {
				mMoving = true;
				if (mPicked != null) SendToPicked("On_DragStart", false);
				else Raise(On_SwipeStart, h => ((SwipeStartHandler)h)(Make(false)));
				if (!enable || !mTouching) return;
			}
			if (mMoving) {
				if (mPicked != null) SendToPicked("On_Drag", false);
				else Raise(On_Swipe, h => ((SwipeHandler)h)(Make(false)));
			}
		}
		if (Input.GetMouseButtonUp(0) && mTouching) {
			mTouching = false;
			if (mMoving && mPicked != null) SendToPicked("On_DragEnd", true);
			else if (mMoving) Raise(On_SwipeEnd, h => ((SwipeEndHandler)h)(Make(true)));
			if (!mMoving && Time.time - mStartTime < 1f) Raise(On_SimpleTap, h => ((SimpleTapHandler)h)(Make(true)));
		}
		mLastPos = mPos;
	}

	Gesture Make (bool isEnd) {
		Gesture g = new Gesture();
		g.touchCount = 1;
		g.position = mPos;
		g.startPosition = mStartPos;
		g.deltaPosition = mPos - mLastPos;
		g.deltaTime = Time.deltaTime;
		g.swipeVector = isEnd ? mPos - mStartPos : g.deltaPosition;
		g.swipeLength = (mPos - mStartPos).magnitude;
		g.pickObject = mPicked;
		return g;
	}

	void SendToPicked (string message, bool isEnd) {
		if (mPicked != null) mPicked.SendMessage(message, Make(isEnd), SendMessageOptions.DontRequireReceiver);
	}

	// calls each handler whose owner is not destroyed (also Billing's)
	internal static void Raise (Delegate list, Action<Delegate> call) {
		if (list == null) return;
		foreach (Delegate h in list.GetInvocationList()) {
			if (!(h.Target is UnityEngine.Object) || (UnityEngine.Object)h.Target != null) call(h);
		}
	}
}
