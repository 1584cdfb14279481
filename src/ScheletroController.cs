/*
 * Rotates a skeleton model with inertial one-finger drags and manages a camera zoom on it. Drags
 * add velocity that Update turns into yaw (pos.x) and pitch (pos.y, clamped to -45..0), damped by
 * attrito; outside a custom zoom, the orthographic size follows pitch. ZoomIn steps the size
 * toward 2 and then pans at screen edges; RestoreZoom steps and tweens back. Init must run before
 * Update.
 */
using UnityEngine;

public class ScheletroController : MonoBehaviour {

	public float minCamSize = 2.1f;
	public float maxCamSize = 5f;

	public Vector2 attrito = new Vector2(5, 5);
	public float zoomVelocity = 3f;

	Vector2 pos = new Vector2(0,0);
	Vector2 vel = new Vector2(0,0);

	GameObject target;
	GameObject targetSkinned;
	
	Camera cam;
	
	void Start () {
		
	}
	
	public void Init () {
		cam = Puzzle.Instance.DinoCamera;
		target = Puzzle.Instance.DinoSkeleton;
		targetSkinned = Puzzle.Instance.DinoSkinned;
		startQuat = target.transform.rotation;
	}

	private Quaternion startQuat;

	private bool customZoom = false;
	GameObject zoomTargetObject = null;
	float zoomTargetValue;
	bool zoomRestoring = false;
	bool zoomRestoreSet = false;
	Vector3 zoomRestorePosition;
	float zoomRestoreValue;
	
	bool zoomStop = false;
	
	Vector3 zoomMoveDelta = Vector3.zero;
	Vector3 moveZoomTrans = Vector3.zero;
	void Update () {
		if (!zoomStop) {
			// Each frame vel loses vel*attrito*dt; with attrito 5 and dt 0.02, 100 becomes 90. The
			// sign checks keep a large dt from reversing direction.
			pos += vel * Time.deltaTime;
			if (vel.x > 0) {
				vel.x -= vel.x * attrito.x * Time.deltaTime;
				if (vel.x < 0)
					vel.x = 0;
			} else {
				vel.x -= vel.x * attrito.x * Time.deltaTime;
				if (vel.x > 0)
					vel.x = 0;
			}
			
			if (vel.y > 0) {
				vel.y -= vel.y * attrito.y * Time.deltaTime;
				if (vel.y < 0)
					vel.y = 0;
			} else {
				vel.y -= vel.y * attrito.y * Time.deltaTime;
				if (vel.y > 0)
					vel.y = 0;
			}
			
			pos.y = Mathf.Clamp(pos.y, -45, 0);
			
			// Pitch is applied in world space before the start rotation, and yaw in local space
			// after it, so yaw spins about the model's own up axis.
			target.transform.rotation = Quaternion.Euler(pos.y, 0, 0) * startQuat * Quaternion.Euler(0, pos.x, 0);
			
			if (!customZoom) {
				// Pitch 0 gives minCamSize and -45 gives maxCamSize; at -22.5 with the defaults
				// the size is 2.1 + 0.5 * 2.9 = 3.55.
				float newCamSize = Mathf.Lerp(minCamSize, maxCamSize, Mathf.Abs(pos.y) / 45f);
				cam.orthographicSize = newCamSize;
			}
			else {
				float currCamSize = cam.orthographicSize;
				if (zoomRestoring) {
					// Within 0.01 of the stored size the restore ends, and the next ZoomIn records
					// a fresh restore point.
					if (Mathf.Abs(zoomRestoreValue - currCamSize) < 0.01f) {
						customZoom = false;
						zoomRestoreSet = false;
					}
					else {
						if (currCamSize < zoomRestoreValue) {
							currCamSize += zoomVelocity * Time.deltaTime;
							currCamSize = Mathf.Min(currCamSize, zoomRestoreValue);
						}
						else {
							currCamSize -= zoomVelocity * Time.deltaTime;
							currCamSize = Mathf.Max(currCamSize, zoomRestoreValue);
						}
						cam.orthographicSize = currCamSize;
					}
					
				}
				else {	
					if (Mathf.Abs(zoomTargetValue - currCamSize) < 0.01f) {
						FollowZoom();
					}
					else {
						if (currCamSize < zoomTargetValue) {
							currCamSize += zoomVelocity * Time.deltaTime;
							currCamSize = Mathf.Min(currCamSize, zoomTargetValue);
						}
						else {
							currCamSize -= zoomVelocity * Time.deltaTime;
							currCamSize = Mathf.Max(currCamSize, zoomTargetValue);
						}
						UpdateZoom(currCamSize);
					}
				}
			}
		}
		
		targetSkinned.transform.position = target.transform.position;
		targetSkinned.transform.localRotation = target.transform.localRotation;	
	}
	
	void On_TouchDown (Gesture gesture) {
		if (gesture.touchCount == 1) {
			// Dividing by screen width and height makes the push independent of resolution; the x
			// sign is inverted for yaw.
			vel.x -= (gesture.deltaPosition.x * gesture.deltaTime) * 200*900/Screen.width;
			vel.y += (gesture.deltaPosition.y * gesture.deltaTime) * 90*400/Screen.height;
			
			vel.x = Mathf.Clamp(vel.x, -360, 360);
			vel.y = Mathf.Clamp(vel.y, -360, 360);
		}
	}
	
	
	#region Zoom
	
	public bool IsZoomedIn() {
		// True only once zoom-in has reached its target size with no restore in progress.
		return customZoom && !zoomRestoring && Mathf.Abs(zoomTargetValue - cam.orthographicSize) < 0.01f;
	}
	
	public void StopZoom(bool stop) {
		zoomStop = stop;
	}
	
	public void StopZoom() {
		zoomStop = true;
	}
	
	public void ZoomIn() {
		ZoomIn(null);
	}
	
	public void ZoomIn(GameObject ztarget) {
		zoomStop = false;
		// A restore's move tween still running would pull the skeleton back during the zoom.
		iTween.Stop(target);
		// The restore point is captured only on the first ZoomIn of a cycle, so repeated calls
		// keep the pre-zoom position and size.
		if (!zoomRestoreSet) {
			zoomRestoreSet = true;
			zoomRestorePosition = target.transform.position;
			zoomRestoreValue = cam.orthographicSize;
		}
		customZoom = true;
		zoomRestoring = false;
		zoomTargetValue = 2;
		zoomTargetObject = ztarget;
	}
	
	public void RestoreZoom() {
		zoomStop = false;
		if (customZoom && !zoomRestoring) {
			customZoom = true;
			zoomRestoring = true;
			
			// The tween lasts as long as Update's size stepping; going from 2 to 3.5 at
			// zoomVelocity 3 takes 0.5 s.
			float time = Mathf.Abs(cam.orthographicSize - zoomRestoreValue)/zoomVelocity;		
			
			iTween.MoveTo(target, iTween.Hash("position", zoomRestorePosition,
	                                         "time", time,
	                                         "easetype", "linear"));
		}
	}
	
	public void FollowZoom() {
		
		Vector3 uv = cam.ScreenToViewportPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
		
		// riconvertire la viewport in base al puzzle gampePanel
		float maxWidthGamePanel = Puzzle.Instance.GetGamePanelViewportWidth();
		
		Vector3 translate = new Vector3();
		
		float panSpeed = 2.5f;
		
		// Panning ramps from 0 at the deadzone line to panSpeed at the edge, so uv.x 0.085 gives
		// 2.5 * 0.5 = 1.25; the right limit uses the game panel's width instead of 1.
		float deadzone = 0.17f;
		float maxWidth = maxWidthGamePanel - deadzone;
		float maxHeight = 1 - deadzone;
		
		if (uv.x < deadzone) 
			translate.x += panSpeed*(1 - (uv.x/deadzone) );
		if (uv.x > maxWidth)
			translate.x -= panSpeed*((uv.x-maxWidth)/deadzone);
		
		if (uv.y < deadzone) 
			translate.y += panSpeed*(1 - (uv.y/deadzone));
		if (uv.y > maxHeight)
			translate.y -= panSpeed*((uv.y-maxHeight)/deadzone);
		
		if (translate.sqrMagnitude == 0)
			return;
		
		// check che non sia gia alla max deadzone
		Bounds b = GetScheletroViewportBounds();
		
		// A direction is cancelled once the skeleton's collider bounds, in viewport space, already
		// sit past the deadzone on the side it would leave.
		if (translate.x > 0) {
			// dovro solo muoverlo a destr
			if (b.min.x > deadzone) {
				translate.x = 0; //non mi muovo
			}
		}
		if (translate.x < 0) {
			//dovw solo muoverlo a sinistra
			if (b.max.x < maxWidth) {
				translate.x = 0;
			}			
		}
		
		if (translate.y > 0) {
			if (b.min.y > deadzone) {
				translate.y = 0; //non mi muovo
			}
		}
		if (translate.y < 0) {
			if (b.max.y < 1-deadzone) {
				translate.y = 0;
			}			
		}
		
		
		translate *= Time.deltaTime;
		translate.z = 0;
		
		target.transform.Translate(translate, Space.World);
	}
	
	
	private Bounds GetScheletroViewportBounds () {
		Bounds childBounds = target.collider.bounds;

        Vector3 viewportMin = cam.WorldToViewportPoint(childBounds.min);
        Vector3 viewportMax = cam.WorldToViewportPoint(childBounds.max);

        return new Bounds(viewportMin + ((viewportMax - viewportMin) / 2), viewportMax - viewportMin);
	}
	
	public void UpdateZoom(float val) {
		// Keeps the zoom object, or the skeleton, at the same screen point: its screen position is
		// taken before the resize, unprojected after it, and the world difference is added to the
		// skeleton.
		GameObject t = zoomTargetObject != null ? zoomTargetObject : target;
		
		Vector3 initVec = t.transform.position;
		Vector3 initTmpVec = cam.WorldToScreenPoint(t.transform.position);
		
		cam.orthographicSize = val;
		
		Vector3 resultTmpVec = cam.ScreenToWorldPoint(initTmpVec);
		
		//rilevo la differenza tra lo spostamneot della ray rispetto all'oggetto da "normalizzare"
		Vector3 diffVec = resultTmpVec - initVec;
		//aggiorno la posizione dell'oggetto
		target.transform.localPosition += diffVec;
		
	}
	
	
	#endregion
}
