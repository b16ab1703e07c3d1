/*
 * Highlights the selected shop tab: each tab click resets every tab's sprite to white and tints
 * the clicked one 70% grey.
 */
using UnityEngine;

public class ShopCategoryTabBar : MonoBehaviour {

	public ButtonController[] tabButtons;

	public void tabButtonPressed (ButtonController sender) {
		for (int i=0; i<tabButtons.Length; i++)
		{
			tabButtons[i].GetComponent<ButtonSpriteController>().sprite.color = new Color(1f,1f,1f,1f);
		}
		sender.GetComponent<ButtonSpriteController>().sprite.color = new Color(0.7f,0.7f,0.7f,1f);
	}

	// Use this for initialization
	void Start () {
		for (int i=0; i<tabButtons.Length; i++)
		{
			tabButtons[i].OnClicked += tabButtonPressed;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
