/*
 * Buy button with an empty click handler; Start overwrites any inspector-assigned genericDinoInfos
 * with the component from the scene object named GenericDinoInfos.
 */
using UnityEngine;

public class BuyBtn : MonoBehaviour {

    public HomeController homeController;
    public GenericDinoInfos genericDinoInfos;

    // Use this for initialization
    void Start()
    {
        genericDinoInfos = GameObject.Find("GenericDinoInfos").GetComponent<GenericDinoInfos>();
    }


    void OnClick()
    {
    }
}
