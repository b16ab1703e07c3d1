using UnityEngine;

public class FakeControlButton : MonoBehaviour 
{
	public Spring scaleSpring;
	public tk2dSprite sprite;
	public float defaultScale;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Game.CurrentGame.gameState == GameState.Playing)
			scaleSpring.restLength = 1f;
		else
			scaleSpring.restLength = 0.0f;
		
		// Update and clamp scale ...
		scaleSpring.Calculate();
		
		if(scaleSpring.currentLength < 0)
		{
			scaleSpring.currentLength = 0;
			scaleSpring.velocity = 0;
		}
		
		// Process scaling.
		sprite.scale = new Vector3(scaleSpring.currentLength * defaultScale, scaleSpring.currentLength * defaultScale, 1);
	}
}
