/*
 * Jump control that triggers a tail flap when pressed and greys out while the current kart has no
 * tail flaps left.
 */
using UnityEngine;

public class JumpButton : MonoBehaviour 
{
	ButtonController buttonController;
	
	public tk2dSprite buttonSprite;
	public tk2dSprite strokeSprite;
	public tk2dSprite iconSprite;
	public float strokeAlpha;
	public Color grayOutColor;
	
	public Color buttonBaseColor = Color.white;
	Color strokeBaseColor;
	
	void Start () 
	{
		buttonController = GetComponent<ButtonController>();
		// Subscribes in Start, so Game.CurrentGame must exist by then; strokeBaseColor is taken
		// from the stroke's starting colour.
		buttonController.OnPressStarted += Game.CurrentGame.TailFlap;
		strokeBaseColor = strokeSprite.color;
	}
	
	void Update () 
	{
		if(Game.CurrentGame != null && Game.CurrentGame.CurrentKart != null)
		{
			if(Game.CurrentGame.CurrentKart.tailFlaps <= 0)
			{
				// Each frame moves 12.5% of the way toward the target colour, so the fade is
				// gradual; on recovery the icon returns to white rather than to a stored base
				// colour.
				buttonSprite.color = Color.Lerp(buttonSprite.color, grayOutColor, 0.125f);
				strokeSprite.color = Color.Lerp(strokeSprite.color, grayOutColor, 0.125f);
				iconSprite.color = Color.Lerp(iconSprite.color, grayOutColor, 0.125f);
			}
			else
			{
				buttonSprite.color = Color.Lerp(buttonSprite.color, buttonBaseColor, 0.125f);
				strokeSprite.color = Color.Lerp(strokeSprite.color, strokeBaseColor, 0.125f);
				iconSprite.color = Color.Lerp(iconSprite.color, Color.white, 0.125f);
			}
		}
	}
}
