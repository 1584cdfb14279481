/*
 * Spawns fish prefabs near this object: initialCount at start, then up to rateCount every rateTime
 * seconds while the tally is below maxCount. The tally rises only for fish that carry a
 * FishController, which is handed this generator, and it falls through OnFishDestroyed.
 */
using UnityEngine;
using System.Collections;

public class FishGenerator : MonoBehaviour {

	public GameObject fishPrefab;
	public float radius = 10;
	public int initialCount = 10;
	public float rateTime = 20;
	public int rateCount = 5;
	public int maxCount = 8;
	protected int currentCount = 0;
	
	public void OnFishDestroyed(GameObject fish) {
		--currentCount;
		// Holds the tally at zero when more destructions are reported than counted spawns.
		if(currentCount < 0) currentCount = 0;
	}

	void Start () {
		for(int i = 0; i < initialCount; ++i) {
			CreateFish();	
		}
	
		StartCoroutine("GeneratorRoutine");
	}
	
	IEnumerator GeneratorRoutine() {
		while(true) { 
			yield return new WaitForSeconds(rateTime);
			
			if(currentCount >= maxCount) continue;
			
			for(int i = 0; i < rateCount; ++i) {
				if(currentCount >= maxCount) break;
				CreateFish();				
			}		
		}
	}
	
	void CreateFish() {
		// Each axis picks a value from 0 to radius, so fish land in a cube on the positive side of
		// this object's position.
		Vector3 localPos = new Vector3(Random.Range(0, radius), Random.Range(0, radius), Random.Range(0, radius));
		GameObject fish = (GameObject)Instantiate(fishPrefab, localPos + transform.position, transform.rotation);
		FishController fishControl = fish.GetComponent<FishController>();
		if(fishControl != null) {
			fishControl.Generator = this;
			++currentCount;	
		}
	}
}
