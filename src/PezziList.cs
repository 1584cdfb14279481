/*
 * Keeps a vertical, scrollable column of puzzle pieces parented to this transform. AddPezzo stacks
 * each piece below the previous one, and RemovePezzo slides the later pieces up. Both then
 * recompute how far the column may scroll. A drag, either direct or forwarded by a piece through
 * UpdateScrollStart and UpdateScrollByGesture, sets a target local position clamped between the
 * start position and the scroll extent. Update eases the transform toward that target with
 * SmoothDamp.
 */
using UnityEngine;
using System.Collections.Generic;

public class PezziList : MonoBehaviour
{	
	private Puzzle puzzle;
    public float attrito = 3;
    public float sensitity = 10;
    List<GameObject> pezzi = new List<GameObject>();
    Vector3 lastPos = new Vector3(0, 0, 0);
    float pezziMargin = 0.5f;
	
	private float velocityCorrection = 1;
	
	void Awake ()
	{
		velocityCorrection = 60.0f / Screen.dpi;
		puzzle = (Puzzle) FindObjectOfType(typeof(Puzzle));
	}
	
	void Start () 
    {
        // beginPosition is the top scroll limit. The drag clamp and IsScrollAtTop both measure
        // against it.
        beginPosition = transform.localPosition;
        targetPosition = beginPosition;
	}

    void Update()
    {
        UpdateScroll();
    }

    public void AddPezzo(GameObject pezzo)
    {
        pezzi.Add(pezzo);
        pezzo.transform.parent = transform;
        // Centres the piece half its collider height below lastPos.y, so its top sits at the
        // current bottom of the column.
        pezzo.transform.localPosition = new Vector3(0, lastPos.y - pezzo.collider.bounds.extents.y, 0);

        Pezzo p = pezzo.GetComponent<Pezzo>();
        // Collider height plus the 0.5 margin, for example 2 becomes 2.5. RemovePezzo shifts later
        // pieces up by this amount.
        p.heightInList = pezzo.collider.bounds.size.y + pezziMargin;
        p.SetBeginPositionNoAnimation(pezzo.transform.localPosition);
        // Moves lastPos to this piece's bottom minus the margin, offset by the list's own local y
        // so it stays in list space.
        lastPos = new Vector3(lastPos.x, pezzo.collider.bounds.min.y - transform.localPosition.y - pezziMargin, lastPos.z);

        CalculateScrollExtent();
    }

    public void RemovePezzo(GameObject pezzo)
    {
        // The piece must be in the list for RemoveAt to receive a valid index.
        int removedIndex = pezzi.IndexOf(pezzo);
        // Only pieces after the removed one move, so removing the last piece needs no shift.
        if (removedIndex < pezzi.Count - 1)
        {
            Vector3 pezziShift = new Vector3(0, pezzo.GetComponent<Pezzo>().heightInList, 0);
            Debug.Log(pezzo.collider.bounds.size.y);
            for (int i = removedIndex + 1; i < pezzi.Count; i++)
            {
                Pezzo p = pezzi[i].GetComponent<Pezzo>();
                // Each later piece moves up by the removed piece's heightInList, animated through
                // SetBeginPosition.
                p.SetBeginPosition(p.GetBeginPosition() + pezziShift);
            }
        }
        pezzi.RemoveAt(removedIndex);
        CalculateScrollExtent();
    }

    public List<GameObject> GetPezzi()
    {
        return pezzi;
    }

    public bool IsScrollAtTop()
    {
        // Scrolling only moves the list up from beginPosition, so being at or below it means the
        // top.
        return transform.localPosition.y <= beginPosition.y;
    }

    public void UpdateScrollByGesture(Gesture gesture)
    {
        On_Drag(gesture);
    }
    
    private void UpdateScroll()
    {
        // Uses half of dampTime, 0.2 seconds, as the smoothing time.
        Vector3 smooth = Vector3.SmoothDamp(transform.localPosition, targetPosition, ref dampVelocity, dampTime / 2);
        transform.localPosition = smooth;
    }

    private Vector3 dampVelocity;
    private Vector3 temp_deltaPosition;
    private Vector3 temp_position;
    private Vector3 temp_diff;

    public void UpdateScrollStart(Gesture gesture)
    {
        On_DragStart(gesture);
    }

    private Vector3 startPosition;
	void On_DragStart (Gesture gesture)
    {
        startPosition = transform.localPosition;
	}
	
	void On_Drag (Gesture gesture)
    {
         if (gesture.touchCount == 1)
         {
             // Only the vertical distance from the gesture's start point is used, so horizontal
             // finger motion is ignored.
             Vector3 pos = new Vector3(0, gesture.position.y - gesture.startPosition.y, 0);
             // Subtracting the world point of the screen origin leaves a pure pixel-to-world
             // distance, independent of where the camera sits.
             Vector3 worldShift = puzzle.GUICamera.ScreenToWorldPoint(pos) - puzzle.GUICamera.ScreenToWorldPoint(Vector3.zero);
             // The target comes from the position at drag start plus twice the total drag, so it
             // does not build up frame by frame.
             targetPosition = startPosition + worldShift * 2;
             // Keeps the target between the top position and beginPosition plus scrollExtent.
             targetPosition.y = Mathf.Clamp(targetPosition.y, beginPosition.y, beginPosition.y + scrollExtent);

            temp_deltaPosition = gesture.deltaPosition;
            temp_position = gesture.position;
            temp_diff = gesture.position - gesture.startPosition;
        }
    }

    /** Parameters **/
    float dampTime = 0.4f;
    float scrollExtent;
    float velocity;
    Vector3 beginPosition;
    Vector3 targetPosition;

    private void CalculateScrollExtent()
    {
        float lowestY = 0;
        foreach (GameObject p in pezzi)
        {
            lowestY = Mathf.Min(lowestY, p.GetComponent<Pezzo>().GetBeginPosition().y - p.collider.bounds.extents.y);
        }
        // lowestY is the most negative piece bottom, starting from 0. The extent is how far that
        // bottom lies past the camera's half height, for example lowestY -12 with orthographicSize
        // 5 gives 7. It is 0 when all pieces fit.
        scrollExtent = Mathf.Max(0, Mathf.Abs(lowestY) - Puzzle.Instance.GUICamera.orthographicSize);
    }
}
