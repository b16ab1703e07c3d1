/*
 * Sends the challenge button's presses to the main camera and makes the button pulse.
 */
using UnityEngine;

public class ChallengeTutorial : MonoBehaviour {

    public Transform challengeButton;

    private float sinTimer = 0.0f;

	// Use this for initialization
	void Start () {
        challengeButton.GetComponentInChildren<ButtonController>().TargetObject = Camera.main.gameObject;         
	}
	
	// Update is called once per frame 
	void Update () {
        sinTimer += 0.1f;
        // Scale swings between 0.87 and 1.13. At 0.1 per frame one cycle takes about 63 frames, so
        // the speed follows the frame rate.
        challengeButton.transform.localScale = Vector3.one * (1 + Mathf.Sin(sinTimer)*0.13f);
	}
}
