/*
 * Keeps the pause button visible only while the game is playing or paused, and enabled only while
 * it is playing, so the button is disabled during a pause.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {
	public Renderer buttonRenderer;
	
	ButtonController button;
	
	// Use this for initialization
	void Start () {
		button = GetComponent<ButtonController>();		
	}
	
	// Update is called once per frame
	void Update () {
		buttonRenderer.enabled = 
			Game.CurrentGame.gameState == GameState.Playing ||
			Game.CurrentGame.gameState == GameState.Paused ;
		
		if (Game.CurrentGame.gameState == GameState.Playing && 
			button.State == ButtonController.ButtonState.Disabled) {			
			button.Enable();	
		}
		
		if (Game.CurrentGame.gameState == GameState.Paused &&
			button.State != ButtonController.ButtonState.Disabled) {
			button.Disable();	
		}
	}
}
