using UnityEngine;

/// <summary>
/// The one T of the game: the one in the scene, else a new object holding one, kept across scene loads.
/// </summary>
public static class MonoSingleton<T> where T : MonoBehaviour {
	
	public static T Instance {
		get {
			T instance = (T)Object.FindObjectOfType(typeof(T));
			if (instance == null) {
				GameObject go = new GameObject(typeof(T).Name);
				Object.DontDestroyOnLoad(go);
				instance = go.AddComponent<T>();
			}
			return instance;
		}
	}
}
