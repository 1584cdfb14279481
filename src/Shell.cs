using UnityEngine;

public class Shell : MonoBehaviour {
	// Tempo di vita del proiettile prima di essere distrutto
	public static float life = 2;
	
	private float timer;
	
	void Update () {
		// life is static, so changing it alters every shell, including ones already fired.
		if (timer < life) {
			timer+= Time.deltaTime;
		}
		else {
			Destroy(gameObject);
		}
	}
}
