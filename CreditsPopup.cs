using UnityEngine;

public class CreditsPopup : MonoBehaviour {

    public ButtonController closeButton;
	// Use this for initialization
	void Start () {

        closeButton.TargetObject = GameObject.Find("GameCamera");
        closeButton.Command = "HideCredits";
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
