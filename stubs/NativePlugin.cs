// Stand-in for the device's native plugin side (behind PluginManager.Call): records every call and
// answers as the native plugin would, on the next frame, by SendMessage to the "PluginManager" object.
// Sign-in, friends, incoming app requests and the player's answers to the popups come from the host-set
// fields below; billing always answers unpaid; init, ad and loading-indicator calls get no answer.
using System.Collections.Generic;
using UnityEngine;

public static class NativePlugin
{
	// "id;name" of the signed-in user, or null when nobody is signed in.
	public static string LocalUser;

	// "id;name" of each friend.
	public static List<string> Friends = new List<string>();

	// Incoming app requests: request id -> the request as JSON, e.g.
	// {"id":"1","from":{"id":"7","name":"Ann"},"data":"{ \"hearts\": \"1\" }"}.
	public static Dictionary<string, string> Requests = new Dictionary<string, string>();

	// The button index Android_Popup answers with: -1 confirms, -2 declines.
	public static int PopupAnswer = -2;

	// What the player answers the rating prompt: ios_RatingStarted (rate), ios_RatingPostponed (later) or
	// ios_RatingCancelled (never).
	public static string RatingAnswer = "ios_RatingPostponed";

	// Every call as "method(arg, arg...)", in order.
	public static List<string> Calls = new List<string>();

	static List<string[]> answers = new List<string[]>();
	static int sentRequests;

	public static void Call(string method, object[] args)
	{
		Calls.Add(method + "(" + string.Join(", ", args) + ")");
		switch (method)
		{
			case "Facebook_Login":
				if (LocalUser != null)
				{
					Answer("facebook_LoginSuccess", "token");
				}
				else
				{
					Answer("facebook_LoginFailed", "not signed in");
				}
				break;
			case "Facebook_RequestLocalUserData":
				if (LocalUser != null)
				{
					Answer("facebook_LocalUserDataReceived", LocalUser);
				}
				else
				{
					Answer("facebook_LocalUserDataRequestError", "not signed in");
				}
				break;
			case "Facebook_RequestFriendList":
				Answer("facebook_FriendListReceived", string.Join(";", Friends));
				break;
			case "Facebook_CheckRequests":
				Answer("facebook_CheckRequestsResult", string.Join(";", Requests.Keys));
				break;
			case "Facebook_LoadRequestData":
				string requestId = (string)args[0];
				Answer("facebook_LoadRequestDataResult", requestId + ";" + (Requests.ContainsKey(requestId) ? Requests[requestId] : "error: no such request"));
				break;
			case "Facebook_SendRequest":
				Answer("facebook_SendRequestResult", "sent" + (++sentRequests));
				break;
			case "Facebook_DeleteRequest":
				Answer("facebook_DeleteRequestResult", args[0] + ";" + (Requests.Remove((string)args[0]) ? "1" : "0"));
				break;
			case "Facebook_Post":
				Answer("facebook_PostSuccess", string.Empty);
				break;
			case "Android_Popup":
				Answer("android_PopupResult", "id;" + args[0] + ";result;" + PopupAnswer);
				break;
			case "IOS_ShowRatingPopup":
				Answer(RatingAnswer, string.Empty);
				break;
			case "Twitter_Tweet":
				Answer("twitter_TweetSuccess", string.Empty);
				break;
			case "IAB_RequestProductList":
				List<string> products = new List<string>();
				foreach (string id in ((string)args[0]).Split(';'))
				{
					products.Add("{\"productId\":\"" + id + "\",\"title\":\"" + id.Substring(id.LastIndexOf('.') + 1) + "\",\"description\":\"\",\"price\":\"0.99\"}");
				}
				Answer("iab_productListReceived", "[" + string.Join(",", products) + "]");
				break;
			case "IAB_PurchaseProduct":
				Answer("purchaseCancelled", "unpaid");
				break;
		}
	}

	public static T Call<T>(string method, object[] args)
	{
		Calls.Add(method + "(" + string.Join(", ", args) + ")");
		if (method == "Facebook_IsSessionValid")
		{
			return (T)(object)(LocalUser != null);
		}
		return default(T);
	}

	static void Answer(string callback, string payload)
	{
		answers.Add(new string[] { callback, payload });
		PlayerLoop.FrameStarted -= Deliver;
		PlayerLoop.FrameStarted += Deliver;
	}

	static void Deliver()
	{
		PlayerLoop.FrameStarted -= Deliver;
		List<string[]> due = answers;
		answers = new List<string[]>();
		GameObject pluginManager = GameObject.Find("PluginManager");
		if (pluginManager == null)
		{
			return;
		}
		foreach (string[] answer in due)
		{
			pluginManager.SendMessage(answer[0], answer[1]);
		}
	}
}
