/*
 * Turns presses on the sibling ButtonController into a lean in the current game, passing -1 for
 * Left and 1 for Right.
 */
using UnityEngine;

public class LeanButton : MonoBehaviour {
	public enum LeanDirection
	{
		Left = -1,
		Right = 1,
	}
	
	public LeanDirection direction;
	
	void Start () {
		ButtonController controller = GetComponent<ButtonController>();
		controller.OnPressed += onButtonPressed;
	}
	
	void Update () {
	
	}
	
	void onButtonPressed (ButtonController sender)
	{
		Game.CurrentGame.Lean((int)direction);
	}
}
