/*
 * Shrinks the object toward minScale by one step per OnEaten call, reaching it after maxEatenCount
 * bites. It regrows one step each time secondsBeforeExpansion passes without a scale update.
 */
using UnityEngine;

public class Bistecca : MonoBehaviour {
	public Vector3 minScale;
	public int maxEatenCount = 3;
	public float scaleDuration = 0.4f;
	public float secondsBeforeExpansion = 10;
	
	private Vector3 originalScale;
	private int eatenCount;
	private float lastupdate;

	// Use this for initialization
	void Start () {
		originalScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - lastupdate > secondsBeforeExpansion) {
			eatenCount = Mathf.Clamp(eatenCount-1, 0, maxEatenCount);
			UpdateScale();
		}
	}
	
	public void OnEaten() {
		eatenCount++;
		UpdateScale();
	}
	
	private void UpdateScale() {
		// Clamp01 holds extra bites at minScale. With maxEatenCount 3, each bite moves a third of
		// the way; Update's clamp then cuts any surplus count back to 3 on the next regrowth.
		float lerpval = Mathf.Clamp01((float)eatenCount / maxEatenCount);
		Vector3 newscale = Vector3.Lerp(originalScale, minScale, lerpval);
		TweenScale.Begin (gameObject, scaleDuration, newscale).method = UITweener.Method.EaseOut;
		
		lastupdate = Time.time;
	}
}
