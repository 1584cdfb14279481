/*
 * Tracks whether a bone slot has been filled and swaps its shared material among the normal,
 * transparent and selected materials held by the Puzzle singleton. Select and Deselect change the
 * look only while the bone is not completed, so a completed bone keeps the normal material.
 */
using UnityEngine;

public class Osso : MonoBehaviour
{

    bool completed = false;

    void Start() 
    {
	
	}
	
	void Update() 
    {
	
	}

    public bool IsCompleted()
    {
        return completed;
    }

    /// <summary>
    /// Passing false returns the bone to the transparent look, not the selected one.
    /// </summary>
    public void SetCompleted(bool completed)
    {
        this.completed = completed;
        if (completed == true)
        {
            renderer.sharedMaterial = Puzzle.Instance.materialOssoNormal;
        }
        else
        {
            renderer.sharedMaterial = Puzzle.Instance.materialOssoTransparent;
        }
    }

    public void Select()
    {
        if (!completed)
        {
            renderer.sharedMaterial = Puzzle.Instance.materialOssoSelected;
        }
    }

    public void Deselect()
    {
        if (!completed)
        {
            renderer.sharedMaterial = Puzzle.Instance.materialOssoTransparent;
        }
    }
}
