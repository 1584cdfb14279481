using UnityEngine;

/// <summary>
/// Test dinosaur that runs in a loop and blends in "eat" when it or one of its children is tapped.
/// </summary>
public class DinoAIMangiaTest : MonoBehaviour {	
	
	void OnEnable () {
		EasyTouch.On_SimpleTap += On_SimpleTap;
	}

	/// <summary>
	/// Unsubscribing on both disable and destroy is harmless, since removing a handler that is not
	/// attached does nothing.
	/// </summary>
	void OnDisable () {
		UnsubscribeEvent();
	}

	void OnDestroy(){
		UnsubscribeEvent();
	}
	
	void UnsubscribeEvent(){
		EasyTouch.On_SimpleTap -= On_SimpleTap;
	}
	
	void On_SimpleTap(Gesture gesture)
	{
		// avvicinamento verso il dinosauro
		if (gesture.pickObject != null)
		{			
			// Taps on child colliders count too, so a model split across several colliders reacts
			// as one.
			if (gesture.pickObject == gameObject || gesture.pickObject.transform.IsChildOf(transform))
			{
				// collider click
				OnDinoClicked();
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		
		/////// animazione
		animation["corriveloce"].wrapMode = WrapMode.Loop;
		animation.Play("corriveloce");
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnDinoClicked()
	{
		Debug.Log ("DINO CLICKED!!!");
		animation.Blend("eat");
		
	}
}
