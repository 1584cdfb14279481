using UnityEngine;

public class BtnIndietroSchedaEvents : MonoBehaviour
{

	public HomeController homeController;

	// Use this for initialization
	void Start ()
	{
		// Start replaces any value set in the Inspector with this lookup.
		homeController = (HomeController) FindObjectOfType(typeof(HomeController));	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnClick()
	{
		homeController.OnBackWhenSelected();
	}
}
