using UnityEngine;

public class MenuButton : MonoBehaviour {
	public string methodName; // Stringa che indica il metodo richiamato

	private MenuController menuController; // Variabile del tipo MenuController
	// Use this for initialization
	void Start () {
		// Riferimento a MenuController
		menuController = (MenuController)GameObject.FindObjectOfType(typeof(MenuController));
		
		// Se non viene trovato il MenuController
		if (menuController == null) {
			// Start carries on, and OnClick then does nothing.
			Debug.LogError("Impossibile trovare il MenuController");
		}	
	}

	void OnClick() {
		
		print("click: " + methodName);

		// Se esistono il MenuController e il suo destinatario
		if (menuController != null && menuController.receiver != null) {
			// With DontRequireReceiver, a receiver lacking a method named methodName ignores the
			// click instead of logging an error.
			menuController.receiver.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}
	}
}
