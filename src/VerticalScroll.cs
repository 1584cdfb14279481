/*
 * Drags the target vertically with one finger. Drag start records the offset between the touch's
 * world point and the target; each drag event then sets only y to keep that offset, leaving x and
 * z.
 */
using UnityEngine;

public class VerticalScroll : MonoBehaviour {
	
	public Camera curCamera;
	public GameObject target;
	
	void Start () {
	
	}
	
	private Vector3 deltaPosition;
	
	void On_DragStart (Gesture gesture) {

		if (gesture.touchCount == 1) {
			Vector3 p = gesture.GetTouchToWordlPoint(1);
			deltaPosition = p - target.transform.position;
		}
	}

	void On_Drag (Gesture gesture) {
		
		if (gesture.touchCount == 1) {
			Vector3 p = gesture.GetTouchToWordlPoint(1);
			
			Vector3 destPos = p - deltaPosition;
			Vector3 pos = target.transform.position;
			
			target.transform.position = new Vector3(pos.x, destPos.y, pos.z);
		}
	}

}
