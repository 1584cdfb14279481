/*
 * Holds an inspector-filled array of named dinosaur entries, each pairing a bones object with a
 * skinned object, and looks an entry up by name.
 */
using UnityEngine;

[System.Serializable]
public class DinoPuzzle 
{
    public string name;
    public GameObject bones;
    public GameObject skinned;
}

public class DinoManagerPuzzle : MonoBehaviour 
{
    public DinoPuzzle[] dinosauri;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    /// <summary>
    /// Linear scan that returns the first entry whose name matches exactly, or null if none
    /// matches.
    /// </summary>
    public DinoPuzzle getDino(string dinoName)
    {
        DinoPuzzle d = null;
        foreach (DinoPuzzle t in dinosauri)
        {
            if (t.name == dinoName)
            {
                d = t;
                break;
            }
        }
        return d;
    }
}
