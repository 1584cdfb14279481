/*
 * On a trigger, passes each uneaten fish that enters up the hierarchy as OnPesceCollision, which
 * DinoAISwimming receives.
 */
using UnityEngine;

public class SwimBocca : MonoBehaviour
{
	public void OnTriggerEnter(Collider otherObject)
	{
		if( otherObject.gameObject.GetComponent<FishController>() != null )
		{
			FishController fish = otherObject.gameObject.GetComponent<FishController>();
			
			if( !fish.IsMangiato)
			{
				SendMessageUpwards( "OnPesceCollision", fish, SendMessageOptions.DontRequireReceiver );
			}
		}
	}
}
