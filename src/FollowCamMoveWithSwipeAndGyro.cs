/*
 * Follows a target at a configurable offset. In swipe mode it orbits the target with swipe-driven
 * pitch and yaw; in gyro mode each Update writes the device attitude into the camera's local
 * rotation under two generated parent objects. Update reads the gyroscope before LateUpdate places
 * the camera, orbits it and aims it with LookAt. ruotaCamera clears moveEnabled, blocking swipe
 * and gyro input until LateUpdate finishes the forced yaw turn. MoreOffsetLookat adds a fading
 * look-at offset, and trigger contacts set a colliding flag that limits swipes.
 */
using UnityEngine;

public class FollowCamMoveWithSwipeAndGyro : MonoBehaviour {
	
	public GameObject target;
	public float damping = 0.5f;
	public float rotationSpeed = 0.2f;

	public Vector3 offset = new Vector3(0, 3, -15);
	public Vector3 offsetLookAt = new Vector3(0, 3, 0);
	public Vector3 moreOffsetLookAt = new Vector3(0, 0, 0);
	
	private float moreOffsetLookAtStartTime;
	private float moreOffsetLookAtDuration;
	
	private float addedXRotation = 0;
	private float addedYRotation = 0;
	
	private float maxXrotation = 60;
	private float minXrotation = 0;
	
	private bool colliding = false;
	private Vector3 oldSwipeVector;
	
	/// <summary>
	/// Cleared by ruotaCamera and set again when the forced turn ends. While it is false, swipe and
	/// gyro input are ignored.
	/// </summary>
	public bool moveEnabled = true;
	public bool swipeEnabled = true;
	public bool gyroEnabled = false;
	
	public float rotationStep = 2f;
	public bool forcedAngle = false;
	private float desiredAngle;
	private float relativeDesiredAngle;
	private float relativeRotationStep;
	
	// gyroscope
	private Gyroscope gyro;
	private Compass compass;
	private Quaternion quatMult;
	private Quaternion quatMap;	
	
	
	// CAM PARENT GRANDPARENT
	private bool gyroBool;
	private float heading = 0.0f;
	private Vector2 screenSize = new Vector2();
	private GameObject camParent;
	private GameObject camGrandparent;
	private ScreenOrientation prevScreenOrientation;
	private float absoluteXRotation = 0;
	private float absoluteYRotation = 0;
	
	void  OnEnable ()
	{
		EasyTouch.On_SwipeStart += On_SwipeStart;
		EasyTouch.On_Swipe += On_Swipe;
		EasyTouch.On_SwipeEnd += On_SwipeEnd;
	}
	
	void OnDisable() {
		UnsubscribeEvent();
	}
	
	void OnDestroy() {
		UnsubscribeEvent();
	}
	
	void UnsubscribeEvent(){
		EasyTouch.On_SwipeStart -= On_SwipeStart;
		EasyTouch.On_Swipe -= On_Swipe;
		EasyTouch.On_SwipeEnd -= On_SwipeEnd;
	}
	
	void  On_SwipeStart ( Gesture gesture  )
	{
		if(gesture.fingerIndex==0)
		{
			oldSwipeVector = Vector3.zero;
		}
	}
	
    void  On_Swipe ( Gesture gesture  ){
		if (!swipeEnabled || !moveEnabled) return;
		
		// While colliding, only upward swipes raise the pitch. Otherwise any vertical swipe moves
		// it, clamped to 0 to 60 degrees.
		if(gesture.swipeVector.y > 0 || !colliding)
		{
			addedXRotation +=  gesture.swipeVector.y * rotationSpeed;
			
			addedXRotation = Mathf.Clamp(addedXRotation, minXrotation, maxXrotation);
		}
		
		// While colliding, a horizontal swipe with the same sign as the previous one is skipped,
		// so only reversing direction turns the camera.
		if(((oldSwipeVector.x > 0 && gesture.swipeVector.x > 0) || (oldSwipeVector.x < 0 && gesture.swipeVector.x < 0)) && colliding) {
		} else {
			addedYRotation += gesture.swipeVector.x * rotationSpeed;
		}
		
		oldSwipeVector = gesture.swipeVector;
	}
	
	void On_SwipeEnd(Gesture gesture) {}
	
	void leggiGyro() {

		if(!gyroEnabled || !moveEnabled) return;

		if(gyroBool) {
			// Attitude components are passed in w, x, y, z order. Their product with quatMult,
			// chosen per screen orientation, becomes the camera's rotation relative to camParent.
			quatMap = new Quaternion(gyro.attitude.w, gyro.attitude.x, gyro.attitude.y, gyro.attitude.z);
			
			absoluteXRotation = quatMap.eulerAngles.y;
			absoluteXRotation = Mathf.Clamp(absoluteXRotation, minXrotation, maxXrotation);
				
			absoluteYRotation += quatMap.eulerAngles.x;
			
			transform.localRotation = quatMap * quatMult;

			
			// Zeroes the grandparent's local rotation every frame, so the orientation comes only
			// from camParent's -90 degree X tilt and the camera's own rotation.
			camGrandparent.transform.localEulerAngles = new Vector3(0, 0, 0);

		}
	}
	
	public void ruotaCamera(float angle) {
		moveEnabled = false;
		forcedAngle = true;
		desiredAngle = angle;
		// Remaining yaw is target yaw minus camera yaw minus the requested angle. The step gets
		// the same sign, so each LateUpdate step brings it toward zero.
		relativeDesiredAngle = (target.transform.eulerAngles.y - transform.eulerAngles.y) - desiredAngle;
		
		if(relativeDesiredAngle < 0) {
			relativeRotationStep = -rotationStep;
		} else {
			relativeRotationStep = rotationStep;
		}
		
		Debug.Log("ruoto di " + relativeDesiredAngle + " dino: " + target.transform.eulerAngles.y + " camera: " + transform.eulerAngles.y + " desired: " + desiredAngle + " step: " + relativeRotationStep);
	}
	
	/// <summary>
	/// Adds a look-at offset that fades to zero over duration seconds; duration zero drops it at
	/// once.
	/// </summary>
	public void MoreOffsetLookat(Vector3 lookat, float duration) {
		moreOffsetLookAt = lookat;
		moreOffsetLookAtStartTime = Time.time;
		moreOffsetLookAtDuration = duration;
	}
	
	void Awake ()
	{
		Transform originalParent = transform.parent;
		
		// Inserts two empty objects at the camera's position, chained as original parent, then
		// camGrandParent, then camParent, then the camera, so gyro rotation sits on a fixed base
		// tilt.
		camParent = new GameObject ("camParent");
		camParent.transform.position = transform.position;
		transform.parent = camParent.transform;  // grab the cam and parent it to the camParent Node
		
		camGrandparent = new GameObject ("camGrandParent");
		camGrandparent.transform.position = transform.position;
		camParent.transform.parent = camGrandparent.transform; // set the camGrandparent as the parent of the previously made Parent
		
		camGrandparent.transform.parent = originalParent; // drop the camGrandParent node somewhere in the scene
		
		// GYROSCOPE
		gyroBool = SystemInfo.supportsGyroscope;
		if ( gyroBool)
		{
			gyro = Input.gyro;
			gyro.enabled = true;
			
			fixScreenOrientation();
		}
	}
	
	void fixScreenOrientation() {
		
		camParent.transform.eulerAngles = new Vector3(-90.0f, 0.0f, 0.0f);
		
		if( Screen.orientation == ScreenOrientation.LandscapeLeft )
		{
			quatMult = new Quaternion(0,0,0.7071f,-0.7071f);
		}
		else if( Screen.orientation == ScreenOrientation.LandscapeRight )
		{
			quatMult = new Quaternion(0,0,-0.7071f,-0.7071f);
		}
		else if( Screen.orientation == ScreenOrientation.Portrait )
		{
			quatMult = new Quaternion(0,0,0,1);
		}
		else if( Screen.orientation == ScreenOrientation.PortraitUpsideDown )
		{
			quatMult = new Quaternion(0,0,1,0);
		}
	}
	
	void  checkAutoRotation (){
		if( prevScreenOrientation != Screen.orientation )
		{
			fixScreenOrientation();
		}

		prevScreenOrientation = Screen.orientation;
	}
	
	// Use this for initialization
	void Start () {
		// Checks the screen orientation once per second after a one-second delay, and redoes the
		// orientation setup only when it has changed since the last check.
		InvokeRepeating("checkAutoRotation", 1,1);
		
	}
	
	void OnTriggerEnter (Collider other){
		
		// Children of the object named Recinti are skipped before the name checks. The scene must
		// contain Recinti, or Find returns null.
		if (other.gameObject.transform.IsChildOf(GameObject.Find("Recinti").transform)) return;
		
		if (other.gameObject.name != "ExternalWaterCollider" && other.gameObject.name != "ExternalErbaCollider" && other.gameObject.name != "WaterCollider" && other.gameObject.name != "ErbaCollider")
		{
			Debug.Log("collido");
			colliding = true;
		}
		
	}
	
	void OnTriggerExit (Collider other){
		
		if (other.gameObject.transform.IsChildOf(GameObject.Find("Recinti").transform)) return;
		
		if (other.gameObject.name != "ExternalWaterCollider" && other.gameObject.name != "ExternalErbaCollider" && other.gameObject.name != "WaterCollider" && other.gameObject.name != "ErbaCollider")
		{ 
			
			Debug.Log("non collido piu");
			colliding = false;
			
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if (target == null) return;
		
		leggiGyro();
	}

	void LateUpdate () {
		
		if (target == null) return;
		
		// Position is reset to target plus offset each frame, so the orbit angles act as totals
		// and not per-frame increments.
		Vector3 desiredPosition = target.transform.position + offset;
		
		transform.position = desiredPosition;
		
		if (swipeEnabled) {
			// Orbiting happens only in swipe mode. Pitch about world X is applied before yaw about
			// world Y, both around the target.
			transform.RotateAround(target.transform.position, new Vector3(1,0,0), addedXRotation);
			transform.RotateAround(target.transform.position, new Vector3(0,1,0), addedYRotation);
		} else if(gyroEnabled) {
			
		}
		
		// forced rotation for camera button
		if(forcedAngle) {
			// Stops within two steps of the goal. With 10 degrees left and a step of 2, it takes
			// three steps (10, 8 and 6 pass; 4 minus 4 does not), 6 degrees in all.
			if(Mathf.Abs(relativeDesiredAngle) - Mathf.Abs(rotationStep*2) > 0) {
				
				addedYRotation += relativeRotationStep;
				relativeDesiredAngle -= relativeRotationStep;
				
			} else {
				forcedAngle = false;
				moveEnabled = true;	// enable it again
			}
		}
		
		// With no MoreOffsetLookat call, or a zero duration, the fade is already over.
		transform.LookAt(target.transform.position + offsetLookAt + Vector3.Lerp(moreOffsetLookAt, Vector3.zero, moreOffsetLookAtDuration > 0 ? (Time.time - moreOffsetLookAtStartTime)/moreOffsetLookAtDuration : 1));
	}
}
