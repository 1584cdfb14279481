using UnityEngine;

/// <summary>
/// Starts the analytics session once per run.
/// </summary>
public class StartFlurry : MonoBehaviour {
	
	public string apiKey;
	
	private bool started = false;
	
	public void Activate () {
		if (started) {
			return;
		}
		started = true;
		Analytics.Flurry.Instance.StartSession(apiKey);
	}
}
