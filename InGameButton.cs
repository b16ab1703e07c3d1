/*
 * Enables the button and shows its renderers only while the game is playing, and disables and
 * hides them otherwise.
 */
using UnityEngine;

public class InGameButton : MonoBehaviour 
{
	Renderer[] renderers;
	ButtonController button;
	
	void Start () 
	{
		button = GetComponent<ButtonController>();
		renderers = GetComponentsInChildren<Renderer>();
	}
	
	void Update () 
	{
		if(Game.CurrentGame.gameState == GameState.Playing)
		{
			// State and renderers are touched only on a change, not every frame, and only
			// renderers found at Start are toggled.
			if(button.State == ButtonController.ButtonState.Disabled)
			{
				button.State = ButtonController.ButtonState.Enabled;
				for(int i = 0; i < renderers.Length; i++)
				{
					renderers[i].enabled = true;
				}
			}
		}
		else
		{
			if(button.State != ButtonController.ButtonState.Disabled)
			{
				button.State = ButtonController.ButtonState.Disabled;
				for(int i = 0; i < renderers.Length; i++)
				{
					renderers[i].enabled = false;
				}
			}
		}
	}
}
