/*
 * Relays the drag-start, drag and drag-end gesture messages it receives to the target object
 * through SendMessage. It does nothing when no target is set, and the target need not have a
 * handler.
 */
using UnityEngine;

public class DragEventsSender : MonoBehaviour
{
	
	public GameObject target;
	
	void On_DragStart (Gesture gesture)
    {
		if (target != null) {
			target.SendMessage("On_DragStart", gesture, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void On_Drag (Gesture gesture)
    {
		if (target != null) {
			target.SendMessage("On_Drag", gesture, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void On_DragEnd (Gesture gesture)
    {
		if (target != null) {
			target.SendMessage("On_DragEnd", gesture, SendMessageOptions.DontRequireReceiver);
		}
	}
}
