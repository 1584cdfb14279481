using UnityEngine;

public class Score : MonoBehaviour {
	

	UILabel label;
	Vector3 baseScale;
	int count = 0;
	
	void Start () {
		count = 0;
		label = GetComponent<UILabel>();
		baseScale = transform.localScale;
	}
	
	/// <summary>
	/// The text always reads out of 10, whatever the count.
	/// </summary>
	public void Increment () {
		count++;
		ChangeText("Score: " + count + " / 10");
	}
	
	public void ChangeText (string text) {
		
		label.text = text;
		//set the new size of the component
		iTween.ScaleTo(gameObject, iTween.Hash("scale", baseScale * 1.2f, "time", 0.5F, "easetype", "easeInOutBack"));
		// This tween waits for the first one's 0.5 s, so the label pops to 1.2x and then returns
		// to its scale at Start, even when a pop is still running.
		iTween.ScaleTo(gameObject, iTween.Hash("scale", baseScale, "delay", 0.5F , "time", 0.5F, "easetype", "linearTween"));
	}
}
