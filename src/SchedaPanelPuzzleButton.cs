/*
 * Switches a child sprite between the sprite it starts with, used as checked, and
 * uncheckedSpriteName through the Checked property.
 */
using UnityEngine;

#region Public Class SchedaPanelPuzzleButton : UnityEngine.MonoBehaviour
/* Description: 		Bottone scheda per i puzzle
 * */
public class SchedaPanelPuzzleButton : MonoBehaviour{
	
	public string uncheckedSpriteName;
	private UISlicedSprite mSprite;
	
	private string checkedSpriteName;
	
	// Use this for initialization
	void Awake () {
		mSprite = GetComponentInChildren<UISlicedSprite>();
		checkedSpriteName = mSprite.spriteName;
		
		Checked = false;
	}
	
	/// <summary>
	/// Starts true so that Awake's Checked = false passes the equality guard and really swaps in
	/// the unchecked sprite.
	/// </summary>
	private bool mChecked = true;
	public bool Checked{
		get { return mChecked;}
		set{
			if(value == mChecked){
				return;
			}
			
			mChecked = value;
			mSprite.spriteName = mChecked ? checkedSpriteName : uncheckedSpriteName; 
		}
	}
}
#endregion
