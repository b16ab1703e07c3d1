/*
 * Forwards social-network requests to the native plugin through the PluginManager on the same
 * object, and turns the semicolon-separated strings sent back into typed results for static
 * listeners. Initialize must run first, because every request uses the plugin it stores. The
 * shared localUser ties the flows together: a login success fetches the profile when none is held,
 * and the profile callback then completes the login by raising LoginResult. Each result handler
 * logs the raw payload, parses it and raises its action only when someone has subscribed.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(PluginManager))]
public class FacebookManager : UnityPlugin
{
	public delegate void OnLoginSuccessDelegate();

	/// <summary>
	/// Filled only by the profile callback and cleared by RequestLocalUserData; IsLoggedIn and
	/// IsSessionValid both read it.
	/// </summary>
	public static FBUser localUser;

	public static Action<string> LoginSuccess;

	public static Action<string> LoginFailed;

	public static Action<string> PostCancelled;

	public static Action PostSuccess;

	public static Action PostError;

	public static Action<string> SendRequestResult;

	public static Action<List<string>> CheckRequestsResult;

	public static Action<string, JsonData> LoadRequestDataResult;

	public static Action<string, bool> DeleteRequestResult;

	public static Action<bool> NotificationResult;

	public static Action<string> GraphRequestSuccess;

	public static Action<string> GraphRequestError;

	public static Action<bool> LoginResult;

	public static Action LocalUserDataReceived;

	public static Action<string> LocalUserDataRequestError;

	public static Action<List<FBUser>> FriendListReceived;

	public static Action<string> FriendListRequestError;

	public string appId = string.Empty;

	public string appName = string.Empty;

	private static PluginManager plugin;

	public override bool[] Available
	{
		get
		{
			return new bool[3] {
				true,
				true,
				false
			};
		}
	}

	public override void Initialize()
	{
		plugin = GetComponent<PluginManager>();
		plugin.Call("Facebook_Init");
	}

	public static bool IsLoggedIn
	{
		get
		{
			return localUser != null;
		}
	}

	public static OnLoginSuccessDelegate OnLoginSuccess
	{
		get;
		set;
	}

	public static bool IsSessionValid()
	{
		PluginManager.Log("Unity:FacebookManager.IsSessionValid");
		// Returns false without asking the plugin while no profile is held, even if a native
		// session exists.
		if (localUser == null)
		{
			return false;
		}
		return plugin.Call<bool>("Facebook_IsSessionValid");
	}

	public static void Login(bool allowUI)
	{
		PluginManager.Log("Unity:FacebookManager.Login:allowUI=" + allowUI);
		plugin.Call("Facebook_Login", allowUI);
	}

	private void facebook_LoginSuccess(string token)
	{
		PluginManager.Log("LoginSuccess");
		if (LoginSuccess != null)
		{
			LoginSuccess(token);
		}
		// With no profile yet, LoginResult(true) waits for the profile callback, or becomes false
		// if that request fails. OnLoginSuccess below still fires right away.
		if (localUser == null)
		{
			RequestLocalUserData();
		}
		else if (LoginResult != null)
		{
			LoginResult(true);
		}
		if (OnLoginSuccess != null)
		{
			OnLoginSuccess();
		}
	}

	private void facebook_LoginFailed(string error)
	{
		PluginManager.Log("LoginFailed:" + error);
		if (LoginFailed != null)
		{
			LoginFailed(error);
		}
		if (LoginResult != null)
		{
			LoginResult(false);
		}
	}

	public static void Post(string link, string linkName, string picture, string to)
	{
		string param = string.Empty;
		// Builds key;value pairs. For example, link "L", name "N", no picture and to "7" give
		// "link;L;name;N;caption; ;description; ;to;7".
		param = ((picture == null) ? ("link;" + link + ";name;" + linkName + ";caption; ;description; ") : ("link;" + link + ";name;" + linkName + ";picture;" + picture + ";caption; ;description; "));
		if (to != null)
		{
			param = param + ";to;" + to;
		}
		Post(param);
	}

	public static void Post(string param)
	{
		plugin.Call("Facebook_Post", param);
	}

	private void facebook_PostCancelled(string data)
	{
		PluginManager.Log("PostCancelled:" + data);
		if (PostCancelled != null)
		{
			PostCancelled(data);
		}
	}

	private void facebook_PostSuccess()
	{
		PluginManager.Log("PostSuccess");
		if (PostSuccess != null)
		{
			PostSuccess();
		}
	}

	private void facebook_PostError()
	{
		PluginManager.Log("PostError");
		if (PostError != null)
		{
			PostError();
		}
	}

	public static void SendRequest(string title, string message, string params_, string data, bool frictionless = false)
	{
		if (title == null)
		{
			title = string.Empty;
		}
		if (params_ == null)
		{
			params_ = string.Empty;
		}
		if (data == null)
		{
			data = string.Empty;
		}
		// A null title, params or data is sent as an empty string; message is passed as given.
		plugin.Call("Facebook_SendRequest", title, message, params_, data, frictionless);
	}

	private void facebook_SendRequestResult(string result)
	{
		PluginManager.Log("facebook_SendRequestResult:" + result);
		string[] array = result.Split(';');
		string requestId = null;
		// Only a single non-empty field counts as a result: "99" gives "99", while "" or "a;b"
		// give null.
		if (array.Length == 1 && array[0] != string.Empty)
		{
			requestId = array[0];
		}
		if (SendRequestResult != null)
		{
			SendRequestResult(requestId);
		}
	}

	public static void CheckRequests(bool loadRequestData = true)
	{
		plugin.Call("Facebook_CheckRequests", loadRequestData);
	}

	private void facebook_CheckRequestsResult(string result)
	{
		PluginManager.Log("facebook_CheckRequestsResult:" + result);
		List<string> requestIds = null;
		// A null answer becomes a null list, an empty string becomes an empty list, and "a;b"
		// becomes two ids.
		if (result != null)
		{
			requestIds = new List<string>();
			if (result != string.Empty)
			{
				string[] array = result.Split(';');
				foreach (string item in array)
				{
					requestIds.Add(item);
				}
			}
		}
		if (CheckRequestsResult != null)
		{
			CheckRequestsResult(requestIds);
		}
	}

	public static void LoadRequestData(string requestId)
	{
		plugin.Call("Facebook_LoadRequestData", requestId);
	}

	private void facebook_LoadRequestDataResult(string result)
	{
		PluginManager.Log("facebook_LoadRequestDataResult:" + result);
		// Splits at the first semicolon only, so the JSON after the id may itself contain
		// semicolons; "5;{...}" yields the id "5".
		string[] array = result.Split(new char[1] { ';' }, 2);
		string requestId = array[0];
		string payload = array[1];
		// A payload that starts with "error", in any letter case, is reported with null data
		// instead of being parsed.
		if (payload.ToLower().StartsWith("error"))
		{
			if (LoadRequestDataResult != null)
			{
				LoadRequestDataResult(requestId, null);
			}
			return;
		}
		JsonData requestData = JsonMapper.ToObject(payload);
		if (LoadRequestDataResult != null)
		{
			LoadRequestDataResult(requestId, requestData);
		}
	}

	public static void DeleteRequest(string requestId)
	{
		plugin.Call("Facebook_DeleteRequest", requestId);
	}

	private void facebook_DeleteRequestResult(string result)
	{
		PluginManager.Log("facebook_DeleteRequestResult:" + result);
		string[] array = result.Split(';');
		string requestId = null;
		bool deleted = false;
		// Expects "id;flag": "42;1" reports true and "42;0" reports false. Any other number of
		// fields reports a null id and false.
		if (array.Length == 2 && array[0] != null)
		{
			requestId = array[0];
			deleted = array[1] == "1";
		}
		if (DeleteRequestResult != null)
		{
			DeleteRequestResult(requestId, deleted);
		}
	}

	public static void Notification(string user, string template, string ref_)
	{
	}

	private void facebook_NotificationResult(string data)
	{
		PluginManager.Log("facebook_NotifiactionResult:" + data);
	}

	public static void GraphRequest(string graphPath)
	{
	}

	private void facebook_GraphRequestSuccess(string result)
	{
		// Only the first 100 characters are logged; listeners still get the full result.
		PluginManager.Log("GraphRequestSuccess:" + result.Substring(0, Math.Min(100, result.Length)));
		if (GraphRequestSuccess != null)
		{
			GraphRequestSuccess(result);
		}
	}

	private void facebook_GraphRequestError(string error)
	{
		PluginManager.Log("GraphRequestError:" + error);
		if (GraphRequestError != null)
		{
			GraphRequestError(error);
		}
	}

	public static void RequestLocalUserData()
	{
		// Cleared first, so IsLoggedIn reads false until the new profile arrives.
		localUser = null;
		plugin.Call("Facebook_RequestLocalUserData");
	}

	private void facebook_LocalUserDataReceived(string data)
	{
		PluginManager.Log("LocalUserDataReceived:" + data);
		// Expects "id;name"; any later fields are ignored.
		string[] array = data.Split(';');
		string id = array[0];
		string name = array[1];
		localUser = new FBUser(id, name);
		if (LocalUserDataReceived != null)
		{
			LocalUserDataReceived();
		}
		// Completes a login left pending by facebook_LoginSuccess.
		if (LoginResult != null)
		{
			LoginResult(true);
		}
	}

	private void facebook_LocalUserDataRequestError(string data)
	{
		PluginManager.Log("LocalUserDataRequestError:" + data);
		if (LocalUserDataRequestError != null)
		{
			LocalUserDataRequestError(data);
		}
		// Ends a pending login as failed.
		if (LoginResult != null)
		{
			LoginResult(false);
		}
	}

	public static void RequestFriendList()
	{
		plugin.Call("Facebook_RequestFriendList");
	}

	private void facebook_FriendListReceived(string data)
	{
		PluginManager.Log("FriendListReceived:" + data);
		string[] array = data.Split(';');
		// Fields come as id/name pairs. Integer division drops an unpaired last field, so
		// "1;A;2;B;3" gives two users and an empty string gives none.
		int userCount = array.Length / 2;
		List<FBUser> list = new List<FBUser>();
		for (int i = 0; i < userCount; i++)
		{
			list.Add(new FBUser(array[i * 2], array[i * 2 + 1]));
		}
		if (FriendListReceived != null)
		{
			FriendListReceived(list);
		}
	}

	private void facebook_FriendListRequestError(string error)
	{
		PluginManager.Log("FriendListRequestError: " + error);
		if (FriendListRequestError != null)
		{
			FriendListRequestError(error);
		}
		// Listeners that use only FriendListReceived still learn of the failure, which arrives as
		// null rather than as an empty list.
		if (FriendListReceived != null)
		{
			FriendListReceived(null);
		}
	}
}
