/*
 * A test dino whose Bevi button, turned on at Start, moves the happiness bar and flips one random
 * action button on each press, each effect gated by its flag.
 */
using System;
using UnityEngine;

public class DinoAITest : DinoAIBase
{
	public bool cambiaFelicita = true;
	public bool cambiaActions = true;
	
	// Use this for initialization
	void Start ()
	{
		guiController.actionButtonBevi.TurnOn();
	}

	protected override void OnButtonBevi ()
	{
		if( cambiaFelicita )
		{
			CambiaFelicita();
		}
		
		if( cambiaActions)
		{
			CambiaActions();
		}
	}
	
	
	private void CambiaFelicita()
	{
		// At either end the bar jumps (0 to 50, 100 to 0); otherwise it moves by -30..29, since
		// the int Range excludes its maximum.
		if( barraFelicita.GetFelicita() == 0 )
		{
			barraFelicita.SetFelicita(50, true);
		}
		else if ( barraFelicita.GetFelicita() == 100 )
		{
			barraFelicita.SetFelicita(0, true);
		}
		else
		{
			barraFelicita.AddFelicita( UnityEngine.Random.Range(-30, 30) );
		}
	}
	
	private void CambiaActions()
	{
		// The int Range gives 0..3, one case per button.
		int actionToChange = UnityEngine.Random.Range( 0, 4);
		
		switch( actionToChange )
		{
			case 0 :
				guiController.actionButtonAmichetto.Toggle();
				break;
				
			case 1 :
				guiController.actionButtonCarne.Toggle();
				break;
				
			case 2 :
				guiController.actionButtonDormi.Toggle();
				break;
				
			case 3 :
				guiController.actionButtonErba.Toggle();
				break;
		}
	}

}
