using System.Linq;
using UnityEngine;
using Xunit;

// J1: the splash loads protoSandbox, the saved player loads, the plugins start, the start screen asks the store
// for prices, and the menu's leaderboard signs in against the game's server.
public class StartTests
{
	[Fact]
	public void SplashLoadsTheSandboxAndSignsIn()
	{
		TestWorld.NewDataFolder();
		PlayerPrefs.SetInt("player_softCurrency", 321);
		TestWorld.StartSandbox();

		Assert.Equal(1, Application.loadedLevel);
		Assert.Null(GameObject.Find("SplashScreen"));
		Assert.Equal(321, PlayerData.current.softCurrency);
		Assert.Contains("Facebook_Init()", NativePlugin.Calls);
		Assert.Contains(NativePlugin.Calls, c => c.StartsWith("IAB_RequestProductList("));
		Assert.Contains(NativePlugin.Calls, c => c.StartsWith("AdMob_CreateAd("));
		Assert.NotNull(GameObject.Find("StartScreen"));

		Assert.True(TestWorld.StepUntil(() => Leaderboard.instance.account.Online, 300));
		GameServer.Account account = TestWorld.Server.Accounts.Values.Single(a => a.FacebookId == "100001");
		Assert.Equal(account.Id, Leaderboard.instance.account.AccountId);
	}
}
