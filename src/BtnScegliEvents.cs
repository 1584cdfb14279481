/*
 * Button handler that passes clicks to HomeController.OnDinoSelected, but only while this
 * component is enabled.
 */
using UnityEngine;

public class BtnScegliEvents : MonoBehaviour 
{
    public HomeController homeController;

    void Start()
    {
            
    }
    
    public void OnClick()
    {
        if(enabled)
        {
            homeController.OnDinoSelected();
        }
    }
}
