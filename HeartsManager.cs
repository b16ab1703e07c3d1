/*
 * Keeps a capped count of hearts that refills over time and is spent one per play. HeartsContainer
 * holds the count and two timestamps and stores them in PlayerPrefs as strings. HeartsManager
 * loads it in Start, grants hearts for time passed while the game was closed, adds more every
 * timeToGetHeart seconds in Update, and saves after each change and on quit.
 */
using UnityEngine;
using System;

public class HeartsContainer 
{
	public int heartsCount;
	public DateTime lastRecordedTime;
	public DateTime lastGainedHeartTime;
	
	public string lastRecordedTimeStr;
	public string lastGainedHeartTimeStr;
	
	public HeartsContainer()
	{
		heartsCount = 0;
		lastRecordedTime = DateTime.Now;
		lastGainedHeartTime = DateTime.Now;
	}
	
	/// <summary>
	/// Fills in only the count and the two strings; the DateTime fields keep the constructor's
	/// current time until HeartsManager.Start parses the strings.
	/// </summary>
	public static HeartsContainer Load()
	{
		HeartsContainer h = new HeartsContainer();
		
		if(PlayerPrefs.HasKey("hearts_data_exists"))
		{
			h.heartsCount = PlayerPrefs.GetInt("hearts_count");
			h.lastRecordedTimeStr = PlayerPrefs.GetString("hearts_last_rec_time");
			h.lastGainedHeartTimeStr = PlayerPrefs.GetString("hearts_last_gain_time");
		}
		
		return h;
	}
	
	public void Save()
	{
		PlayerPrefs.SetInt("hearts_count", heartsCount);
		PlayerPrefs.SetString("hearts_last_rec_time", lastRecordedTimeStr);
		PlayerPrefs.SetString("hearts_last_gain_time", lastGainedHeartTimeStr);
		// Written last; Load and HeartsManager.Start check for this key to tell whether saved data
		// exists.
		PlayerPrefs.SetInt("hearts_data_exists", 1);
	}
}

public class HeartsManager : MonoBehaviour 
{
	private const string PATH = "hearts.dat";
	
	public static HeartsManager Instance { get; private set; }
	public static HeartsContainer Data { get; private set; }
	
	public int currentHearts;
	public Transform popupPrefab;
	
	public int defaultHearts = 4;
	public float timeToGetHeart = 20;
	
	private void Start()
	{
		Instance = this;		
		
		DateTime now = DateTime.Now;
		Debug.Log("Loading lives..");
		
		Data = HeartsContainer.Load();
		
		if (!PlayerPrefs.HasKey("hearts_data_exists")) 
		{
			Debug.Log("Hearts file not found. setting default values");
			
			Data = new HeartsContainer();
			Data.heartsCount = defaultHearts;
		}
		else
		{		
			if(!string.IsNullOrEmpty(Data.lastRecordedTimeStr)) // for backward compatibility
			{
				Data.lastRecordedTime = DateTime.Parse(Data.lastRecordedTimeStr);
			}
			
			if(!string.IsNullOrEmpty(Data.lastGainedHeartTimeStr)) // for backward compatibility
			{
				Data.lastGainedHeartTime = DateTime.Parse(Data.lastGainedHeartTimeStr);
			}
			// Grants a heart for each whole timeToGetHeart in the time since the last recorded
			// moment, never going above defaultHearts. With 20 seconds per heart and 65 seconds
			// away, the loop runs three times, and the leftover 5 seconds is dropped when
			// lastRecordedTime is reset below.
			TimeSpan diff = now - Data.lastRecordedTime;
			TimeSpan tgh = TimeSpan.FromSeconds(timeToGetHeart);
			
			Debug.Log("Granting hearts.. Diff = " + diff + ", tgh = " + tgh);
			while(diff - tgh >= TimeSpan.Zero)
			{
				Debug.Log("Time delta match, giving heart..");
				if (Data.heartsCount < defaultHearts)
				{
					Data.heartsCount++;
					Save();
				}
				diff -= tgh; // this is needed in case the player haven't run the game for many hours
			}
			
			Data.lastRecordedTime = DateTime.Now;
		}
		
		RequestManager.Init();
	}
	
	private void Update()
	{
		Data.lastRecordedTime = DateTime.Now;
		
		// The timer restarts even when the count is already at defaultHearts, so no waiting time
		// carries over.
		if (Data.lastRecordedTime - Data.lastGainedHeartTime >= TimeSpan.FromSeconds(timeToGetHeart)) 
		{
			Debug.Log("Heart timer full - giving player a heart");
			if (Data.heartsCount < defaultHearts)
			{
				Data.heartsCount++;
				Save();
			}
			// use lastGainedHeartTime variable as cache for the time that the last heart was given 
			Data.lastGainedHeartTime = DateTime.Now;
		}
		
		currentHearts = Data.heartsCount;
	}
	
	public TimeSpan TimeToNextHeart
	{
		get
		{
			// Takes the time between lastGainedHeartTime and the last Update away from
			// timeToGetHeart: with 20 seconds per heart and 12 seconds elapsed, it gives 8.
			return TimeSpan.FromSeconds(timeToGetHeart) - (Data.lastRecordedTime - Data.lastGainedHeartTime);
		}
	}
	
	private void OnApplicationQuit()
	{
		Debug.Log("Exit: saving hearts data..");
		Save();
	}
	
	public void Save()
	{
		// ToString turns the timestamps into strings here, and Start turns them back with
		// DateTime.Parse.
		Data.lastGainedHeartTimeStr = Data.lastGainedHeartTime.ToString();
		Data.lastRecordedTimeStr = Data.lastRecordedTime.ToString();
		Data.Save();
	}
	
	/// <summary>
	/// When a heart is left, spends it, saves and returns true; at zero, shows the popup and
	/// returns false.
	/// </summary>
	public bool HasHearts()
	{
		if (Data.heartsCount > 0) 
		{
			Data.heartsCount--;
			Save();
			return true;
		}
		
		ShowPopup();
		return false;
	}
	
	private void ShowPopup()
	{
		Transform popup = (Transform) Instantiate(popupPrefab);
		popup.parent = GameObject.Find("Middle Center").transform;
		popup.localPosition = new Vector3(0, 0, -20);
	}
	
	private void OnApplicationPause(bool pause)
	{
		if (!pause && FacebookManager.IsLoggedIn) {
			FacebookManager.CheckRequests(true);			
		}
	}
}
