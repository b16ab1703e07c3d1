/*
 * Gives static entry points for a rating popup, an alert popup and a loading indicator. Private
 * handlers log each outcome and forward it to static Action fields. Native calls go through a
 * PluginManager that Awake fetches from the same GameObject and stores in a static field. The
 * static methods that use it only work once some instance has awakened.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(PluginManager))]
public class IOSManager : UnityPlugin 
{
	#region DOCUMENTED
	public override bool[] Available { get { return new bool[]{ true, false, false }; } }
	public override void Initialize () {}
	void Awake ()
	{
		// The field is static, so a later instance's Awake replaces the stored component for every
		// caller.
		plugin = GetComponent<PluginManager>();
	}
	public static void ShowRatingPopup (string appName)
	{
		plugin.Call("IOS_ShowRatingPopup", new object[] { appName });
	}
	public static void ShowWebPopup (string url, float width, float height, bool showToolbar, bool showCloseButton)
	{
		return;
	}
	public static void ShowPopup (string title, string msg, Action<int> handler, params string[] buttons)
	{
		// Only one handler is kept at a time. A second ShowPopup replaces it, so the first popup's
		// result would reach the newer handler.
		PopupResult = handler;
		
		if (msg == null)
			msg = string.Empty;
		
        string argString = string.Empty;
		foreach (string button in buttons)
		{
            argString += ";"+button;
		}
		if (argString.Length > 0)
			argString = argString.Substring(1);
	}

	public static bool CanShowSMSPopup()
	{
		return false;
	}
	public static void ShowSMSPopup(string text)
	{
		return;
	}
	
	public static bool CanShowMailPopup()
	{
		return false;
	}
	public static void ShowMailPopup(string address, string subject, string text, bool isHtml)
	{
		return;
	}

	public static void ResizeImage(string source, string destination, int width, int height, float jpgQuality, Action<bool> callback) 
	{ 
		return;
	}


	public static void ShowLoadingIndicator (string text, bool lockInput)
	{
		plugin.Call("IOS_ShowLoadingIndicator", new object[] { text, lockInput });
	}
	public static void HideLoadingIndicator ()
	{
		plugin.Call("IOS_HideLoadingIndicator", new object[] { });
	}
	#endregion
	
	#region IOS_SPECIFIC
	private static PluginManager plugin;
	public static Action UserIsRatingApp;
	public static Action UserPostponedRating;
	public static Action UserCancelledRating;
	public static Action<string> RatingError;
	private static Action<int> PopupResult;
	private static Action<bool> ResizeDone;
	
	private void ios_RatingStarted()
	{
		PluginManager.Log("ios_RatingStarted");
		if (UserIsRatingApp != null)
			UserIsRatingApp();
	}
	private void ios_RatingPostponed()
	{
		PluginManager.Log("ios_RatingPostponed");
		if (UserPostponedRating != null)
			UserPostponedRating();
	}
	private void ios_RatingCancelled()
	{
		PluginManager.Log("ios_RatingCancelled");
		if (UserCancelledRating != null)
			UserCancelledRating();
	}
	private void ios_RatingError(string error)
	{
		PluginManager.Log("ios_RatingError:" + error);
		if (RatingError != null)
			RatingError(error);
	}

	private void ios_WebPopupClosed()
	{
		PluginManager.Log("ios_WebPopupClosed");
	}

	private void ios_PopupResult(string data)
	{
		PluginManager.Log("ios_PopupResult:" + data);
		// The handler gets the integer parsed from data. int.Parse throws on empty or non-numeric
		// text before the handler runs.
		if (PopupResult != null)
			PopupResult(int.Parse(data));
	}

	private void ios_SMSPopupClosed()
	{
		PluginManager.Log("ios_SMSPopupClosed");
	}
	private void ios_SMSPopupError(string error)
	{
		PluginManager.Log("ios_SMSPopupError:" + error);
	}


	private void ios_MailPopupClosed()
	{
		PluginManager.Log("ios_MailPopupClosed");
	}
	private void ios_MailPopupError(string error)
	{
		PluginManager.Log("ios_MailPopupError:" + error);
	}

	private void ios_ResizeDone(string data)
	{
		// Success only when data is exactly "0". Any other text, "1" included, reports false.
		bool success = data == "0";
		PluginManager.Log("ios_ResizeDone:" + data);
		if (ResizeDone != null)
			ResizeDone(success);
		// Clearing the callback after each result means a stored callback fires at most once.
		ResizeDone = null;
	}
	#endregion
}
