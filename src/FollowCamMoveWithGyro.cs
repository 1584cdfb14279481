/*
 * Holds the camera at a fixed offset from a target and orbits it by an accumulated pitch and yaw.
 * These angles come from EasyTouch swipes or, when the device has a gyroscope and gyro mode is
 * chosen, from its attitude. ruotaCamera starts a forced yaw turn that LateUpdate advances step by
 * step, and swipe and gyro input are ignored until the turn ends. Trigger contacts with most
 * colliders set a colliding flag that limits which swipe directions still move the camera.
 */
using UnityEngine;

public class FollowCamMoveWithGyro : MonoBehaviour {
	
	public GameObject target;
	public float damping = 0.5f;
	public float rotationSpeed = 0.2f;
	
	private Vector3 offset;
	private Vector3 offsetLookAt;
	private Vector3 moreOffsetLookAt;
	
	/// <summary>
	/// These are total angles, applied each LateUpdate after the position is reset to target plus
	/// offset, so they act as absolute orbit angles and not per-frame increments.
	/// </summary>
	private float addedXRotation = 0;
	private float addedYRotation = 0;
	private float addedZRotation = 0;
	
	private float maxXrotation = 60;
	private float minXrotation = 0;
	
	private bool colliding = false;
	/// <summary>
	/// Previous swipe vector, cleared at the start of each first-finger swipe. It tells whether a
	/// horizontal swipe keeps its direction.
	/// </summary>
	private Vector3 oldSwipeVector;
	
	public bool swipeEnabled = true;
	public bool gyroEnabled = false;
	
	public float rotationStep = 2f;
	public bool forcedAngle = false;
	private float desiredAngle;
	private float relativeDesiredAngle;
	private float relativeRotationStep;
	
	// gyroscope
	public static bool gyroBool = false;
	private Gyroscope gyro;
	private ScreenOrientation prevScreenOrientation;
	private Quaternion quatMult;
	
	public UILabel debugLabel;
	
	void Awake ()
	{
		gyroBool = SystemInfo.supportsGyroscope;
		
		if (gyroBool)
		{
			prevScreenOrientation = Screen.orientation;
			
			gyro = Input.gyro;
			gyro.enabled = true;
			
			fixScreenOrientation();
		}
		
		// The screen does not dim while the game runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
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
		if (!swipeEnabled || forcedAngle) return;
		
		// While colliding, only upward swipes (positive y) raise the pitch. Otherwise any vertical
		// swipe moves it, clamped to 0 to 60 degrees.
		if(gesture.swipeVector.y > 0 || !colliding)
		{
				addedXRotation +=  gesture.swipeVector.y * rotationSpeed;

			addedXRotation = Mathf.Clamp(addedXRotation, minXrotation, maxXrotation);
		}
		
		// While colliding, a horizontal swipe with the same sign as the previous one is skipped,
		// so only a reversal turns the camera. A zero x on either vector never matches, so it
		// passes.
		if(((oldSwipeVector.x > 0 && gesture.swipeVector.x > 0) || (oldSwipeVector.x < 0 && gesture.swipeVector.x < 0)) && colliding) {
		} else {
			addedYRotation += gesture.swipeVector.x * rotationSpeed;
		}

		oldSwipeVector = gesture.swipeVector;
	}
	
	void On_SwipeEnd(Gesture gesture) {
		
	}
	
	public void ruotaCamera(float angle) {
		
		forcedAngle = true;
		desiredAngle = angle;
		// Remaining yaw is target yaw minus camera yaw minus the requested angle. The step takes
		// the same sign, so each LateUpdate step moves it toward zero.
		relativeDesiredAngle = (target.transform.eulerAngles.y - transform.eulerAngles.y) - desiredAngle;
		
		if(relativeDesiredAngle < 0) {
			relativeRotationStep = -rotationStep;
		} else {
			relativeRotationStep = rotationStep;
		}
		
	}
	
	void  checkAutoRotation (){
		if( prevScreenOrientation != Screen.orientation )
		{
			fixScreenOrientation();
		}
		
		prevScreenOrientation = Screen.orientation;
	}
	
	void fixScreenOrientation() {
		if( Screen.orientation == ScreenOrientation.LandscapeLeft )
		{
			quatMult = new Quaternion(0,0,0.7071f,0.7071f);
		}
		else if( Screen.orientation == ScreenOrientation.LandscapeRight )
		{
			quatMult = new Quaternion(0,0,-0.7071f,0.7071f);
		}
		else if( Screen.orientation == ScreenOrientation.Portrait )
		{
			quatMult = new Quaternion(0,0,1,0);
		}
		else if( Screen.orientation == ScreenOrientation.PortraitUpsideDown )
		{
			quatMult = new Quaternion(0,0,0,1);
		}
	}
	
	public bool useSwipe() {
		swipeEnabled = true;
		gyroEnabled = false;
		return true;
	}
	
	public bool useGyro(){
		
		if(gyroBool) {
			swipeEnabled = false;
			gyroEnabled = true;
			return true;
		} else {
			return false;
		}
		
	}
	
	public bool isSwipe() {
		return swipeEnabled;
	}
	
	public bool isGyro() {
		return gyroEnabled;
	}
	
	public bool hasGyro() {
		return SystemInfo.supportsGyroscope;
	}
	
	// Use this for initialization
	void Start () {
		offset = new Vector3 (0,3,-15);
		offsetLookAt = new Vector3(0, 3, 0);
		moreOffsetLookAt = new Vector3(0, 45, 0);
	}
	
	void OnTriggerEnter (Collider other){
		
		// Named water and grass colliders, and anything under the object named Recinti, do not
		// count as collisions. The scene must contain Recinti, or Find returns null.
		if (other.gameObject.name != "ExternalWaterCollider" && other.gameObject.name != "ExternalErbaCollider" && other.gameObject.name != "WaterCollider" && other.gameObject.name != "ErbaCollider"
			&& !other.gameObject.transform.IsChildOf(GameObject.Find("Recinti").transform))
		{
			Debug.Log("collido");
			colliding = true;
		}
		
	}
	
	void OnTriggerExit (Collider other){
		
		if (other.gameObject.name != "ExternalWaterCollider" && other.gameObject.name != "ExternalErbaCollider" && other.gameObject.name != "WaterCollider" && other.gameObject.name != "ErbaCollider" 
			&& !other.gameObject.transform.IsChildOf(GameObject.Find("Recinti").transform))	{ 
			
			Debug.Log("non collido piu");
			colliding = false;
			
		}
		 
	}
	
	// Update is called once per frame
	void Update () {
		 
	}

	void LateUpdate ()
	{
		Vector3 desiredPosition = target.transform.position + offset;
		
		transform.position = desiredPosition;
		
		if (gyroBool && gyroEnabled && !forcedAngle)
        {
	 		// Yaw follows the gyroscope attitude, with its components passed in w, x, y, z order.
	 		// Pitch is set from gravity z only while gravity y is negative.
	 		Quaternion cameraRotation = new Quaternion(gyro.attitude.w, gyro.attitude.x, gyro.attitude.y, gyro.attitude.z);
			
			addedYRotation = cameraRotation.eulerAngles.y;
			
			if(gyro.gravity.y < 0) 
				addedXRotation = maxXrotation * Mathf.Abs(gyro.gravity.z);
		}
		
		transform.RotateAround(target.transform.position, new Vector3(1,0,0), addedXRotation);
		transform.RotateAround(target.transform.position, new Vector3(0,1,0), addedYRotation);
		
		
		// forced rotation for camera button
		if(forcedAngle) {
			// Stops once the remaining angle is within two steps. With 10 left and a step of 2,
			// yaw advances three times (10, 8 and 6 pass; 4 minus 4 is not positive), turning 6
			// degrees.
			if(Mathf.Abs(relativeDesiredAngle) - Mathf.Abs(rotationStep*2) > 0) {
				
				addedYRotation += relativeRotationStep;
				relativeDesiredAngle -= relativeRotationStep;
				
			} else {
				forcedAngle = false;
			}
		}
		
		// Lerp clamps its factor, so the extra 45 units of look-at height fade over the first 2
		// seconds of Time.time and are zero afterwards.
		transform.LookAt(target.transform.position + offsetLookAt + Vector3.Lerp(moreOffsetLookAt, Vector3.zero, Time.time/2));
	}
}
