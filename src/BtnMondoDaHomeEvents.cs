/*
 * Button handler that, when clicked, loads Mondo1, but only if the dino named in CurrentState is
 * purchased.
 */
using UnityEngine;

public class BtnMondoDaHomeEvents : MonoBehaviour 
{
    void Start()
    {

    }
    
    void Update()
    {

    }
    
    void OnClick()
    {
        // An unpurchased dino makes the click do nothing.
        if (!GameObject.Find("GenericDinoInfos").GetComponent<GenericDinoInfos>().isPurchasedDinoNamed(CurrentState.DinoName))
        {
            return;
        }
        float fadeTime = 1f;
        float delay = 1f;
        Color color = new Color(0, 0, 0, 0);
        // Passes a one-second delay, a one-second fade and fully transparent black.
        ChangeLevel.LoadLevel("Mondo1", delay, fadeTime, color);
    }
}
