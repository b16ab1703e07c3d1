/*
 * Wraps native banner-ad calls behind static methods. Initialize stores the sibling PluginManager
 * and sends the app id. Only after that do CreateAd, RefreshAd, ShowAd and HideAd forward
 * anything; before it they return silently.
 */
using UnityEngine;

[RequireComponent(typeof(PluginManager))]
public class AdManager : UnityPlugin
{
	#region public
	public enum AdPosition
	{
		TOP = 0,
		CENTER = 1,
		BOTTOM = 2,
		LEFT = 0,
		RIGHT = 2
	}
	public enum AdSize
	{
		BANNER,
		IAB_MRECT,
		IAB_BANNER,
		IAB_LEADERBOARD,
		SMART_BANNER
	}
	#endregion
	/// <summary>
	/// Set by Initialize and checked by every static call, so ad requests made earlier are dropped
	/// rather than queued.
	/// </summary>
	private static bool init;
	public string AdMobId = "YOUR_ADMOB_ID";
	public bool AdMobTestMode = true;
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
		plugin.Call("AdMob_Init", new object[2]
		{
			AdMobId,
			AdMobTestMode ? "YOUR_TEST_DEVICE_ID" : string.Empty
		});
		init = true;
	}
	/// <summary>
	/// The enums are sent as ints, so LEFT and TOP both send 0, and RIGHT and BOTTOM both send 2.
	/// </summary>
	public static void CreateAd(AdSize adSize, AdPosition xPos, AdPosition yPos, bool showWhenReady)
	{
		if (init)
		{
			plugin.Call("AdMob_CreateAd", new object[6]
			{
				(int)adSize,
				(int)xPos,
				(int)yPos,
				0,
				0,
				showWhenReady
			});
		}
	}
	public static void RefreshAd()
	{
		if (init)
		{
			plugin.Call("AdMob_RefreshAd");
		}
	}
	public static void ShowAd()
	{
		if (init)
		{
			plugin.Call("AdMob_ShowAd");
		}
	}
	public static void HideAd()
	{
		if (init)
		{
			plugin.Call("AdMob_HideAd");
		}
	}
}
