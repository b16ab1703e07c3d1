/*
 * Wires a tutorial popup's continue button. When none is assigned, it takes the first child
 * ButtonController and points it at the TutorialManager object. It can also hook the button so
 * that a click releases the menu buttons.
 */
using UnityEngine;

public class TutorialPopup : MonoBehaviour 
{
	public ButtonController continueButton;

	public bool releaseButtonsOnClose = false;
	
	void Awake () 
	{
		if (!continueButton)
		{
			continueButton = GetComponentInChildren<ButtonController>();
			continueButton.TargetObject = GameObject.Find("TutorialManager");
		}
		if (releaseButtonsOnClose)
		{
			continueButton.OnClicked += OnClose;
		}
	}
	
	void Start () 
	{
		
	}
	void Update () 
	{
	
	}
	
	void OnClose (ButtonController sender)
	{
		MenuHandler.Current.ReleaseButtons();
	}
	
	/// <summary>
	/// Releases the menu buttons and asks the shared TutorialManager to hide the popup and save.
	/// </summary>
	void Close ()
	{
		MenuHandler.Current.ReleaseButtons();
		TutorialManager.Instance.HidePopup();
	}
}
