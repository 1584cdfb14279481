/*
 * At start, scales the object uniformly by screen height over 480, clamped to 0.6–2.1; at 1080
 * pixels the value 2.25 becomes 2.1.
 */
using UnityEngine;

public class GUIScale : MonoBehaviour {
	
	
	void Start () {
		
		float scaled = Screen.height / 480f;
				
		scaled = Mathf.Clamp(scaled, 0.6f, 2.1f);
	
		gameObject.transform.localScale = new Vector3(scaled, scaled, scaled);
	
	}
	
	void Update () {
	
	}
}
