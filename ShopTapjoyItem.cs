/*
 * At start, sends the button's presses to the PluginManager object with the GetPromotions command;
 * Update is empty.
 */
using UnityEngine;

public class ShopTapjoyItem : MonoBehaviour {

	
    public ButtonController button;

	// Use this for initialization
	void Start () {
        button.TargetObject = GameObject.Find("PluginManager");
        button.Command = "GetPromotions";        
	}
	
	// Update is called once per frame
	void Update () {	
	}
}
