/*
 * Switches from the splash screen to the scene named protoSandbox.
 */
using UnityEngine;

public class SplashScreenMain : MonoBehaviour {
	
	void Start () {
	
	}

	void Update () {
	
	}

	private void startGame()
	{
		
	    Application.LoadLevel("protoSandbox");
	}
}
