/*
 * Invite popup offering email, Twitter and Facebook, each of which sends through its service and
 * then closes the popup. Start hides all three buttons, then shows and spaces out only those
 * available: Twitter and Facebook always, email only when the mail popup can be shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvitePopup : MonoBehaviour 
{
	public ButtonController emailButton;
	public ButtonController facebookButton;
	public ButtonController twitterButton;
	
	private void Start()
	{		
		List<ButtonController> buttons = new List<ButtonController>();
		setButtonVisibility(emailButton, false);
		setButtonVisibility(twitterButton, false);
		setButtonVisibility(facebookButton, false);
		
		if (IOSManager.CanShowMailPopup())
		{
			buttons.Add(emailButton);
		}
		buttons.Add(twitterButton);
		buttons.Add(facebookButton);
		for (int i = 0; i < buttons.Count; i++)
		{
			setButtonPosition(buttons[i], i, buttons.Count);
		}
	}
	
	private void Update()
	{
	}
	
	private void sendEmail()
	{
		IOSManager.ShowMailPopup("", SocialData.GetMailInviteHeader(), SocialData.GetMailInviteText(), true);
		close();
	}
	
	private void sendTweet()
	{
		TwitterManager.Tweet(SocialData.GetTweetInviteText(), null);
		close();
	}
	
	private void sendFacebookPost()
	{
		FacebookManager.SendRequest(SocialData.GetFacebookInviteHeader(), SocialData.GetFacebookInviteText(), null, null, false);
		close();
	}
	
	
	private void close()
	{
		MenuHandler.Current.ReleaseButtons();
		Destroy(gameObject);
	}
	
	private void setButtonPosition(ButtonController button, int position, int count)
	{
		setButtonVisibility(button, true);
		Vector3 pos = button.transform.localPosition;
		// A single button is centred directly, which also avoids dividing by count - 1, which
		// would be zero.
		if (count == 1)
		{
			pos.x = 0;
		}
		else
		{
			float width = (count + 1) * 10f; // Calculate width for each button: Buttons + space between them
			// Buttons span from -width/2 to +width/2 in even steps. With three buttons width is
			// 40, giving x = -20, 0 and 20; with two, width is 30, giving -15 and 15.
			pos.x = -width * 0.5f + position * (width / (count - 1)); // Calculate button x position to center on the overlay
		}
		button.transform.localPosition = pos;
	}
	
	private void setButtonVisibility(ButtonController button, bool visible)
	{
		
		if (visible)
		{
			button.Show();
		}
		else
		{
			button.Hide();	
		}
		
		// Child renderers are switched as well as calling Show or Hide.
		Renderer[] renderers = button.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = visible;
		}
	}
}
