/*
 * Spawns a random shadow prefab at Start and again after each random wait between minTime and
 * maxTime. Each one is placed within 30 units on x and z of a random location object, parented
 * under the scene object named Fishes, and given a random local velocity on its ParticleEmitter.
 */
using UnityEngine;
using System.Collections;

public class FishesController : MonoBehaviour
{
	public GameObject[] mPrefabs;
	public GameObject[] mLocations;
	
	public float minTime;
	public float maxTime;
	
	private GameObject mActual;
	
	private GameObject fishesContainer;
	
	void  Awake ()
	{
	}
	
	void Start ()
	{
		fishesContainer = GameObject.Find("Fishes");
		
		StartCoroutine(TriggerNewShadowRoutine());
	}
	void  Update ()
	{
		
	}
	void  TriggerNewShadow ()
	{
		GameObject location = RandomLocation();
		
		float x = Random.Range(-30f, 30f);
		float z = Random.Range(-30f, 30f);
		
		Vector3 localPosition = new Vector3(x + location.transform.position.x, location.transform.position.y, z + location.transform.position.z);
			
		mActual = Instantiate(RandomPrefab(), localPosition, location.transform.rotation) as GameObject;		
		mActual.transform.parent = fishesContainer.transform;
		
		// The prefab must carry a ParticleEmitter. Velocity spans ±4 on x and z and ±0.5 on y.
		ParticleEmitter emitter = (ParticleEmitter)mActual.GetComponent(typeof(ParticleEmitter));
		
		float localX = Random.Range(-4f, 4f);
		float localZ = Random.Range(-4f, 4f);
		float localY = Random.Range(-0.5f, 0.5f);
		
		emitter.localVelocity = new Vector3(localX, localY, localZ);
	}
	
	
	IEnumerator TriggerNewShadowRoutine()
	{
		print ("TriggerNewShadowRoutine");
		
		while(true) {
			TriggerNewShadow();
			float randTime = Random.Range(minTime, maxTime);
			yield return new WaitForSeconds(randTime);
		}
	}
	
	GameObject RandomPrefab() {
		// Integer Random.Range excludes its maximum, so with 3 prefabs the index is 0, 1 or 2.
		// Both arrays need at least one entry.
		int randomIndex = Random.Range(0, mPrefabs.Length);
		return mPrefabs[randomIndex];
	}
	
	GameObject RandomLocation() {
		int randomLocation = Random.Range(0, mLocations.Length);
		return mLocations[randomLocation];
	}
}
