using UnityEngine;

public class BtnHomeEvents : MonoBehaviour
{
	public int indexBtn; //0 left, 1 right
	private HomeController homeController;

	// Use this for initialization
	void Start ()
	{
		homeController = (HomeController) FindObjectOfType(typeof(HomeController));
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void OnClick()
	{
		//call home controller event
		homeController.OnThumbClick(indexBtn, this.gameObject);
	}
	
}
