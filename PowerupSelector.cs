/*
 * Sets up the power-up selection screen: it binds the top bar anchor to the main camera's
 * tk2dCamera, points BackButton at Game and the offer button at PluginManager, and clears the
 * offer button's click handlers.
 */
using UnityEngine;

public class PowerupSelector : MonoBehaviour {
	
	public tk2dCameraAnchor topBarAnchor;
	
	// Use this for initialization
	void Start () {
		topBarAnchor.tk2dCamera = Camera.main.GetComponent<tk2dCamera>();
		
		foreach (var b in topBarAnchor.GetComponentsInChildren<ButtonController>()) {
			if (b.gameObject.name == "BackButton") {
				b.TargetObject = GameObject.Find("Game");
			}
		}
		
		offerButton.TargetObject = GameObject.Find("PluginManager");		
		
		offerButton.OnClicked = null;
	}
	public ButtonController offerButton;
	public ButtonController playButton;
	
	// Update is called once per frame
	void Update () {
	}
}
