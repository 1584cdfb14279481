/*
 * Drives one draggable puzzle piece. Update runs a state machine: NORMAL spins unless the piece is
 * held, SHAKE jitters the rotation with growing strength, MOVE eases the position while spinning,
 * and FREEZED does nothing. A mostly vertical drag is handed to PezziList as scrolling. Any other
 * drag picks the piece up, raycasts from the pointer to highlight the bone under it, and zooms the
 * skeleton in after a short hover. Releasing over the matching bone flies the piece onto it and
 * notifies Puzzle before and after the flight. Any other release sends the piece back to its list
 * slot.
 */
using UnityEngine;
using System;

public class Pezzo : MonoBehaviour
{
    enum State {
        SHAKE, MOVE, NORMAL, FREEZED
	}

    /// <summary>
    /// Starts frozen, so nothing animates until NormalState, Shake or MoveTo is called.
    /// </summary>
    private State state = State.FREEZED;
    public float heightInList;

    /// <summary>
    /// Seconds the pointer must stay over the same bone before the skeleton zooms in on it.
    /// </summary>
    private float maxSelectedTimeBeforeZooming = 0.65f;
	private Camera dinoCamera;
    private Vector3 screenPoint;
    private Vector3 offset;
    private Vector3 curScreenPoint;
    private Vector3 curPosition;
	private bool dragging;
	private Vector3 beginPosition;
    private Vector3 beginRotation;
    /// <summary>
    /// Static, so one highlighted bone is shared by every piece.
    /// </summary>
    private static GameObject selectedOsso;
    private Vector3 deltaPosition;
    private Vector3 rotation;
    private GameObject ossoHooked;
	private ScheletroController scheletroController;
	private float selectedTime;
    private Score score;
    private PuzzleSoundManager soundManager;
	
	// Shake data
	private float shakeMaxInt = 1.9f;
	private float shakeMagnitude = 3.0f;
	private float shakeInt;
	private float shakeStartTime;
	private float shakeEndTime;
	private Vector3 shakeStartRot;
	
    // MoveTo data
    private Vector3 moveFrom;
    private Vector3 moveTo;
    private float moveToStartTime;
    private float moveToEndTime;
	
	
	void Start() 
    {
		dinoCamera = Puzzle.Instance.DinoCamera;
        beginPosition = gameObject.transform.localPosition;
        // Restored by the drag start, so a spinning piece straightens when picked up.
        beginRotation= gameObject.transform.rotation.eulerAngles;
		scheletroController = Puzzle.Instance.ScheletroContr;
        // Needs a scene object named "Sounds" that carries a PuzzleSoundManager.
        soundManager = GameObject.Find("Sounds").GetComponent<PuzzleSoundManager>();
	}
	
	void Update() {
		switch(state)
		{
		case State.NORMAL:
			if (!dragging) {
				// Spins 30 degrees per second about x and 60 about y.
				transform.Rotate(30f * Time.deltaTime, 60f * Time.deltaTime, 0);
			}
			break;
		case State.SHAKE:
			UpdateShake();
			break;
		case State.MOVE:
			UpdateMove();
			// Ruota durante il movimento
			transform.Rotate(30f * Time.deltaTime, 60f * Time.deltaTime, 0);
			break;
		case State.FREEZED:
			break;
		}
		
	}
	
	public void NormalState() 
    {
		state = State.NORMAL;
	}
	
	public void FreezedState()
    {
		state = State.FREEZED;
	}
	
	public void Shake(float duration)
	{
		state = State.SHAKE;
		shakeStartTime = Time.time;
		shakeEndTime = Time.time + duration;
		shakeStartRot = transform.rotation.eulerAngles;
	}

    public void MoveTo(Vector3 pos, float duration)
    {
        state = State.MOVE;
        moveFrom = transform.position;
        moveTo = pos;
        moveToStartTime = Time.time;
        moveToEndTime = Time.time + duration;
    }

    public void SetBeginPositionNoAnimation(Vector3 localPosition)
    {
        beginPosition = localPosition;
    }

    public void SetBeginPosition(Vector3 localPosition)
    {
        beginPosition = localPosition;
        iTween.MoveTo(gameObject, iTween.Hash("position", beginPosition, "time", 0.5f, "islocal", true));
    }

    public Vector3 GetBeginPosition()
    {
        return beginPosition;
    }


    private void UpdateShake() 
	{
		// Progress from 0 to 1 over the shake duration.
		float dt = Mathf.Clamp((Time.time - shakeStartTime) / (shakeEndTime - shakeStartTime), 0, 1);
	
		// Quadratic growth. At progress 0.5 the strength is 1.9 × 0.25 = 0.475, so each axis
		// jitters within ±3 × 0.475 ≈ ±1.43 degrees of the start rotation.
		shakeInt = easeShake(0, shakeMaxInt, dt);
	
		// At progress 1 the last jittered rotation stays, and the state remains SHAKE.
		if(shakeInt > 0 && dt < 1) {
			transform.eulerAngles = new Vector3( shakeStartRot.x + UnityEngine.Random.Range(-shakeMagnitude*shakeInt,shakeMagnitude*shakeInt), shakeStartRot.y + UnityEngine.Random.Range(-shakeMagnitude*shakeInt,shakeMagnitude*shakeInt), shakeStartRot.z + UnityEngine.Random.Range(-shakeMagnitude*shakeInt,shakeMagnitude*shakeInt));
		}
	}
	
	private void UpdateMove() {
		float dt = Mathf.Clamp((Time.time - moveToStartTime) / (moveToEndTime - moveToStartTime), 0, 1);
		// After the duration the position holds at moveTo while the state stays MOVE and the spin
		// continues.
		transform.position = new Vector3(easeMove(moveFrom.x, moveTo.x, dt), easeMove(moveFrom.y, moveTo.y, dt), easeMove(moveFrom.z, moveTo.z, dt)); 
	}
	
	float easeShake(float start, float end, float value) {
		end -= start;
		return end * value * value + start;
	}
	
	/// <summary>
	/// Quartic ease in-out. Progress 0.25 gives 0.5 × 0.5⁴ ≈ 3% of the distance, and progress 0.5
	/// gives exactly half.
	/// </summary>
	float easeMove(float start, float end, float value){
		value /= 0.5f;
		end -= start;
		if (value < 1) return end * 0.5f * value * value * value * value + start;
		value -= 2;
		return -end * 0.5f * (value * value * value * value - 2) + start;
	}
	
	void On_DragStart (Gesture gesture)
	{
		if (gesture.touchCount == 1) {
            // A drag counts as vertical when |dy| exceeds 1.4 × |dx|. It scrolls unless the list
            // is already at the top and the finger is not moving up. The early return leaves
            // dragging false, so later On_Drag calls also go to the list.
            if (Mathf.Abs(gesture.deltaPosition.y) > 1.4f * Mathf.Abs(gesture.deltaPosition.x))
            {
                if (!Puzzle.Instance.Pezzi.IsScrollAtTop() || gesture.deltaPosition.y > 0)
                {
                    Puzzle.Instance.Pezzi.UpdateScrollStart(gesture);
                    return;
                }
            }
            Vector3 worldPos = gesture.GetTouchToWordlPoint(1f);
            // Offset from the piece to the finger, which keeps the grab point under the finger.
            deltaPosition = worldPos - transform.position;
            // Tweening the offset 1.5 lower over 0.5 seconds lifts the piece 1.5 units above the
            // finger, since its position is the finger minus this offset.
            Vector3 toOffset = new Vector3(deltaPosition.x, deltaPosition.y - 1.5f, deltaPosition.z);
            dragging = true;
            iTween.ValueTo(gameObject, iTween.Hash("from", deltaPosition, "to", toOffset, "time", 0.5f, "onupdate", "OnUpdateDeltaPosition"));
            iTween.RotateTo(gameObject, iTween.Hash("rotation", beginRotation, "time", 0.5f));
		}
	}
	
	void On_Drag(Gesture gesture) {

        if (gesture.touchCount == 1 && !dragging)
        {
            Puzzle.Instance.Pezzi.UpdateScrollByGesture(gesture);
        }

        if (gesture.touchCount == 1 && dragging) {
            Vector3 worldPos = gesture.GetTouchToWordlPoint(1f);
            transform.position = worldPos - deltaPosition;
			// Uses the current Input.mousePosition rather than the gesture's own position.
			GameObject pointedOsso = GetPointedOsso();
            // Off every bone but still over the skeleton container, the highlight stays. It clears
            // only once the pointer leaves the skeleton.
            if (pointedOsso == null) {
                if (!isTouchInScheletro()) {
				    DeselectCurrentOsso();
                }
			}
			else if (pointedOsso != selectedOsso) {
				DeselectCurrentOsso();
				SelectOsso(pointedOsso);
				selectedOsso = pointedOsso;
				selectedTime = Time.time;	
			}
			// Zooms once the hover on one bone passes 0.65 seconds, and only if the skeleton is
			// not already zoomed.
			if (selectedOsso != null && Time.time - selectedTime > maxSelectedTimeBeforeZooming && !scheletroController.IsZoomedIn()) {  
				scheletroController.ZoomIn(selectedOsso);
			}
		}
	}
	
	void On_DragEnd (Gesture gesture)
	{
        if (!dragging)
        {
            return;
        }
        GameObject ossoPointed = selectedOsso;
        dragging = false;
        // Match rule: the bone name plus "_pezzo" must equal this object's name, for example bone
        // "femore" matches piece "femore_pezzo".
        if (ossoPointed != null && ossoPointed.name + "_pezzo" == gameObject.name)
        {
			DeselectCurrentOsso();
            this.ossoHooked = ossoPointed;
            float animTime = 0.65f;
            // Ratio of the two cameras' orthographic sizes, for example 10 / 5 gives a scale of 2,
            // so the piece appears the bone's size on screen.
            float scale = Camera.mainCamera.orthographicSize / dinoCamera.orthographicSize;
            // Projects the bone through the dinosaur camera to the screen, then back through the
            // main camera, to get the main-world point drawn over the bone.
            Vector3 ossoScreenPos = dinoCamera.WorldToScreenPoint(ossoPointed.transform.position);
            Vector3 ossoWorldPos = Camera.mainCamera.ScreenToWorldPoint(ossoScreenPos);
			// Stays disabled during the fly-in until OnFinalAnimationComplete turns it back on.
			scheletroController.enabled = false;
			
			Puzzle.Instance.OnBeforePezzoCompletato(this, ossoHooked.GetComponent<Osso>());
			
            iTween.MoveTo(gameObject, iTween.Hash("position", ossoWorldPos, "time", animTime, "islocal", false, "oncomplete", "OnFinalAnimationComplete", "easetype", "easeOutElastic"));
            iTween.RotateTo(gameObject, ossoPointed.transform.eulerAngles, animTime);
            iTween.ScaleBy(gameObject, new Vector3(scale, scale, scale), animTime);
            soundManager.pezzoOk.Play();
        }
        else
        {
            DeselectCurrentOsso();
            // Slides back to the stored list slot in local space over one second.
            iTween.MoveTo(gameObject, iTween.Hash("position", beginPosition, "time", 1.0f, "islocal", true));
            scheletroController.RestoreZoom();
            soundManager.errore.Play();
        }
	}

    private void OnFinalAnimationComplete()
    {
        // ossoHooked is set only by a matching release.
        if (ossoHooked != null)
        {
			scheletroController.enabled = true;
            scheletroController.RestoreZoom();
            Puzzle.Instance.OnPezzoCompletato(this, ossoHooked.GetComponent<Osso>());
        }
    }

    /// <summary>
    /// iTween calls this on every update of the offset tween started in On_DragStart.
    /// </summary>
    private void OnUpdateDeltaPosition(Vector3 val)
    {
        deltaPosition = val;
    }

    private GameObject GetPointedOsso()
    {
        Ray ray = dinoCamera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
		
        // Only colliders on the bones layer can be hit, and the first hit's object is returned.
        int ossaMask = 1 << Puzzle.Instance.ossaLayer;
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, ossaMask))
        {
            return hit.transform.gameObject;
        }
        return null;
    }
    
    private bool isTouchInScheletro() {
        Ray ray = dinoCamera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
		
        int scheletroMask = 1 << Puzzle.Instance.scheletroContainerLayer;
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, scheletroMask))
        {
            return true;
        }
        return false;
    }

    private void SelectOsso(GameObject osso)
    {
        osso.GetComponent<Osso>().Select();
    }

    private void DeselectOsso(GameObject osso)
    {
        osso.GetComponent<Osso>().Deselect();
    }


    private void DeselectCurrentOsso()
    {
        if (selectedOsso != null)
        {
            DeselectOsso(selectedOsso);
            selectedOsso = null;
        }
    }

    /// <summary>
    /// Marks the bone completed, which switches it to the normal material.
    /// </summary>
    private void ShowOsso(GameObject osso)
    {
        osso.GetComponent<Osso>().SetCompleted(true);
    }
}
