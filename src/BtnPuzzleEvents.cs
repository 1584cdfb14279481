/*
 * Puzzle button holding three difficulty objects; its click and lifecycle handlers are all empty.
 */
using UnityEngine;

public class BtnPuzzleEvents : MonoBehaviour 
{
    public GameObject easy;
    public GameObject normal;
    public GameObject hard;

    void Start()
    {

    }
    
    void Update()
    {

    }
    
    void OnClick()
    {       
    }
}
