/*
 * Exposes static events for login, friend lists, player data and profile images, and private
 * handlers that turn semicolon-separated strings into those events' arguments. Friend and player
 * data come in as alternating id and name tokens, which become GCPlayer objects. An error raises
 * the same event with null instead of a list. The status properties return fixed values, and the
 * request methods send nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(PluginManager))]
public class GameCenterManager : UnityPlugin 
{
	public override bool[] Available { get { return new bool[]{ true, false, false }; } }
	public override void Initialize () {}

	public delegate void OnGamecenterLoginSuccessDelegate();
	public static OnGamecenterLoginSuccessDelegate OnLoginSuccess { get; set; }
	public static Action<bool> LoginResult;
	public static Action<List<GCPlayer>> FriendListReceived;
	public static Action<List<GCPlayer>> PlayerDataReceived;
	public static Action<string, string> ProfileImageLoaded;

	public static bool Active { get { return false; } }
	//true if player is authenticated
	public static string Id { get { return string.Empty; } }
	//the authenticated player id - empty if not authenticated yet
	public static string Name { get { return string.Empty; } }
	//the authenticated player name - empty if not authenticated yet
	public static bool IsAuthenticated { get { return false; } }

	public static void Login ()
	{
		return;
	}


	#region IOS_METHODS
	/// <summary>
	/// LoginResult is raised for both outcomes. OnLoginSuccess follows only when success is true,
	/// so a success handler runs after the result handler.
	/// </summary>
	private static void AuthenticationResult(bool success)
	{
		PluginManager.Log ("GameCenter AuthenticationResult:" + success);
		if (LoginResult != null) {
			LoginResult (success);
		}
		if(success == true && OnLoginSuccess != null) {
			OnLoginSuccess();
		}
	}


	public static void ReportScore(string board, long score)
	{
		if (IsAuthenticated == true)
		{
			PluginManager.Log("Reporting score:" + score + " to leaderboard:" + board);
		}
		return;
	}

	private static void ReportScoreResult(bool success)
	{
		PluginManager.Log("ReportScoreResult:" + success);
	}


	public static void ReportAchievement(string achievement, double progress)
	{
		PluginManager.Log("Reporting achievement:" + achievement + " with progress:" + progress);
		return;
	}

	private static void ReportAchievementResult(bool success)
	{
		PluginManager.Log("ReportAchievementResult:" + success);
	}

	public static void RequestFriendList(bool loadImages)
	{
	}

	
	/// <summary>
	/// Tokens are read in pairs: "a;Ann;b;Bob" gives four tokens, playerCount 2, and players (a,
	/// Ann) and (b, Bob). An odd trailing token is dropped by the integer division. An empty string
	/// splits into one empty token, which gives an empty list.
	/// </summary>
	private void gameCenter_FriendListReceived(string data)
	{
        string[] tokens = data.Split(';');
        int playerCount = tokens.Length/2;
        List<GCPlayer> players = new List<GCPlayer>();

        for (int i = 0; i < playerCount; i++)
        {
        	players.Add( new GCPlayer( tokens[i*2],tokens[i*2+1] ) );
        }

		if (FriendListReceived != null)
			FriendListReceived(players);
	}

	/// <summary>
	/// Listeners get null here, not an empty list, so FriendListReceived handlers must check for
	/// null before reading the list.
	/// </summary>
	private void gameCenter_FriendListRequestError(string error)
	{
		PluginManager.Log("gameCenter_FriendListError:" + error);
		if (FriendListReceived != null)
			FriendListReceived(null);
	}

	public static void RequestPlayerData(string players, bool loadImages)
	{
	}
	
	/// <summary>
	/// Uses the same id and name pairing as gameCenter_FriendListReceived.
	/// </summary>
	private void gameCenter_PlayerDataReceived(string data)
	{
		string[] tokens = data.Split(';');
		int playerCount = tokens.Length/2;
		List<GCPlayer> players = new List<GCPlayer>();
		
		for (int i = 0; i < playerCount; i++)
		{
			players.Add( new GCPlayer( tokens[i*2],tokens[i*2+1] ) );
		}
		
		if (PlayerDataReceived != null)
			PlayerDataReceived(players);
	}
	
	/// <summary>
	/// Listeners get null here, so PlayerDataReceived handlers must tell an error apart from an
	/// empty result.
	/// </summary>
	private void gameCenter_PlayerDataError(string error)
	{
		PluginManager.Log("gameCenter_PlayerDataError:" + error);
		if (PlayerDataReceived != null)
			PlayerDataReceived(null);
	}


	public static void LoadProfileImages(string players)
	{
		return;
	}


	/// <summary>
	/// Data is "id;path" or just "id". The path stays null unless there are exactly two tokens, so
	/// "p1;a;b" gives id p1 and a null path.
	/// </summary>
	private void gameCenter_ProfileImageLoaded(string data)
	{
		string[] tokens = data.Split(';');
		
		string id = tokens[0];
		string path = null;
		if (tokens.Length == 2)
		{
			path = tokens[1];
		}

		PluginManager.Log("ProfileImageLoaded: id:" + id + " path:" + path);
		if (ProfileImageLoaded != null)
			ProfileImageLoaded(id, path);
	}
	#endregion
}


public class GCPlayer
{
	public string id;
	public string name;
	/// <summary>
	/// The parameterless constructor leaves both id and name null.
	/// </summary>
	public GCPlayer ()
	{
		id = null;
		name = null;
	}
	public GCPlayer (string _id, string _name)
	{
		id = _id;
		name = _name;
	}
}
