/*
 * Drives runs in the sandbox to check several things: completed goals pay XP and coins once the
 * menu is shown, XP crosses the XPLevels thresholds one level at a time, and a shop purchase can
 * level up with a popup. It also checks that hearts are spent on a run and come back from saved
 * timestamps. SavedPlayer must run first. It clears the data folder and sets the first-run,
 * tutorial and connection flags that let StartRun's three taps reach the Playing state with no
 * tutorial in the way. Tests then shape PlayerPrefs before the sandbox starts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J21 goals, J22 XP and level-up, J23 hearts.
public class ProgressTests
{
	// a saved player past the first run and the power-up tutorial, already connected (no sign-in goal)
	static void SavedPlayer()
	{
		TestWorld.NewDataFolder();
		PlayerPrefs.SetString("FIRST_RUN_EVER", "not");
		PlayerPrefs.SetInt("poweruptutorial_shown_0", 1);
		PlayerPrefs.SetInt("goals_connectedToFaceBook", 1);
	}

	/// <summary>
	/// Start screen, then Play, then the selector's Play. With the flags from SavedPlayer no
	/// tutorial button has to be waited for.
	/// </summary>
	static void StartRun()
	{
		TestWorld.StartSandbox();
		TestWorld.Tap("GameCamera", "HideStart");
		TestWorld.Tap("Menu", "startGame");
		TestWorld.Tap("Game", "startGame");
	}

	[Fact]
	public void ACompletedGoalPaysXPAndCoinsAndTheNextGoalIsSaved()
	{
		SavedPlayer();
		StartRun();
		Assert.Equal(GameState.Playing, Game.CurrentGame.gameState);
		int xp = PlayerData.current.Experience;
		int coins = PlayerData.current.softCurrency;

		// The first 30 steps are the spawn freeze, during which a flip scores nothing. After it, a
		// 360-degree turn, a backflip, completes the one-backflip goal.
		TestWorld.Step(30);
		Run.Fly(360, 30);
		Assert.True(TestWorld.StepUntil(() => GameObject.Find("GoalCompletedPopup(Clone)") != null, 10));
		Assert.Equal("Do 1 backflips", GameObject.Find("GoalCompletedPopup(Clone)").GetComponent<GoalCompletedPopup>().goalNameCaption.text);

		// Setting the timer to its full length ends the run as time-up. The wait is long because
		// the result popup only follows once the driver is knocked out.
		Game.CurrentGame.runTimer = Game.CurrentGame.runTime;
		Assert.True(TestWorld.StepUntil(() => GameObject.Find("CrashedPopup(Clone)") != null, 1500));
		TestWorld.Step(1);
		int runCoins = Game.CurrentGame.scoreCounter.coins;
		TestWorld.Tap("Game", "showMenu");

		Assert.Equal(xp + 1, PlayerData.current.Experience);
		// The saved soft currency is the start plus the run's coins plus 100 for the goal,
		// credited only once the menu is shown.
		Assert.Equal(coins + runCoins + 100, PlayerPrefs.GetInt("player_softCurrency"));
		Assert.Equal(1, PlayerPrefs.GetInt("goals_current_goal_states_0"));
		int next = PlayerPrefs.GetInt("goals_current_active_tier_0");
		Assert.NotEqual((int)AppInfo.GoalType.FrontFlipCount, next);
		Assert.NotEqual((int)AppInfo.GoalType.WheelieDistance, next);
		// The saved count of the new goal is expected to be 1 only when it is again a backflip
		// goal, and 0 otherwise.
		Assert.Equal(next == (int)AppInfo.GoalType.BackFlipCount ? 1 : 0, PlayerPrefs.GetInt("goals_current_active_0"));
	}

	// goals completed in one run each pay their XP, also after an earlier one has levelled up
	[Fact]
	public void GoalsCompletedTogetherEachPayTheirXP()
	{
		SavedPlayer();
		PlayerPrefs.SetInt("player_XP", 4);
		StartRun();

		TestWorld.Step(30);
		Run.Fly(360, 30);
		Run.Fly(-360, 30);
		Game.CurrentGame.runTimer = Game.CurrentGame.runTime;
		Assert.True(TestWorld.StepUntil(() => GameObject.Find("CrashedPopup(Clone)") != null, 1500));
		TestWorld.Step(1);
		TestWorld.Tap("Game", "showMenu");

		// Traced: 4 saved XP plus 1 for each of the two flip goals is 6. That is past the first
		// threshold of 5, leaving level 1 with 1 XP.
		Assert.Equal(1, PlayerPrefs.GetInt("player_Level"));
		Assert.Equal(1, PlayerPrefs.GetInt("player_XP"));
	}

	[Fact]
	public void LevelUpShowsThePopupGrantsAcornsAndIsSaved()
	{
		SavedPlayer();
		PlayerPrefs.SetInt("player_XP", 4);
		PlayerPrefs.SetInt("player_softCurrency", 750);
		TestWorld.StartSandbox();
		TestWorld.Tap("GameCamera", "HideStart");
		TestWorld.Tap("GameCamera", "ShowShop");
		TestWorld.Tap("TutorialManager", "HidePopup");

		// The purchase's XP lifts 4 to 5, exactly the first threshold, so the level rises with 0
		// XP left.
		TestWorld.Tap("Shop", "PurchaseItem", "0,1");

		Assert.Equal(1, PlayerPrefs.GetInt("player_Level"));
		Assert.Equal(0, PlayerPrefs.GetInt("player_XP"));
		Assert.Equal(PlayerData.current.XPLevels[1], PlayerPrefs.GetInt("player_XPToLevelup"));
		LevelUpPopUp popup = GameObject.Find("LevelUpPopup(Clone)").GetComponent<LevelUpPopUp>();
		// The acorn reward is added gradually while the popup runs, so the test steps until the
		// saved hard currency reaches 76.
		Assert.True(TestWorld.StepUntil(() => PlayerPrefs.GetInt("player_hardCurrency") == 76, 300));
		// Both texts show the level plus one, so saved level 1 reads as 2.
		Assert.Equal("2", popup.levelText.text);
		Assert.Equal("2", GameObject.Find("XP").GetComponent<XPView>().textView.text);
		TestWorld.Press(popup.continueButton);
		Assert.Null(GameObject.Find("LevelUpPopup(Clone)"));
	}

	[Fact]
	public void ARunUsesAHeartAndOneComesBackAfterTheInterval()
	{
		SavedPlayer();
		// Two hearts are saved, with the last one gained 17 s ago. With the 20 s interval the next
		// is due about 3 s into the run.
		Run.SaveHearts(2, 0, 17);

		StartRun();

		Assert.Equal(GameState.Playing, Game.CurrentGame.gameState);
		Assert.Equal(1, PlayerPrefs.GetInt("hearts_count"));
		Assert.Equal("x1", GameObject.Find("Hearts").GetComponent<HeartsView>().heartCountText.text);
		Assert.True(TestWorld.StepUntil(() => PlayerPrefs.GetInt("hearts_count") == 2, 1000));
		Assert.Equal(2, HeartsManager.Instance.currentHearts);
	}

	// a saved goal resumes with its saved count and tier; a goal not yet met stays active
	[Fact]
	public void SavedGoalsResumeAndCompleteAtTheirTier()
	{
		SavedPlayer();
		PlayerPrefs.SetInt("goals_current_active_tier_0", (int)AppInfo.GoalType.BackFlipCount);
		PlayerPrefs.SetInt("goals_current_active_0", 1);
		// The goal resumes needing 3 backflips with 2 already counted, so the one flip below
		// completes it at its saved tier.
		PlayerPrefs.SetInt("goals_current_active_0_value", 3);
		PlayerPrefs.SetInt("goals_current_goal_states_0", 1);
		PlayerPrefs.SetInt("goals_backFlipsDone", 2);
		StartRun();

		TestWorld.Step(30);
		Run.Fly(360, 30);

		Assert.True(TestWorld.StepUntil(() => GameObject.Find("GoalCompletedPopup(Clone)") != null, 10));
		Assert.Equal("Do 3 backflips", GameObject.Find("GoalCompletedPopup(Clone)").GetComponent<GoalCompletedPopup>().goalNameCaption.text);
		Goal[] active, completed;
		GoalManager.GetGoalStatus(out active, out completed);
		// Slot 0's goal has moved from active to completed, while slot 1's goal, not met by a
		// backflip, stays active.
		Assert.Null(active[0]);
		Assert.Equal(3, completed[0].requiredCount);
		Assert.NotNull(active[1]);
		Assert.Null(completed[1]);
	}

	// XP against the thresholds XPLevels {5, 8, 10}: one level at a time, the last threshold kept
	[Fact]
	public void LevelsRiseAtTheirThresholds()
	{
		SavedPlayer();
		TestWorld.StartSandbox();

		// AddXP returns true only when a level is gained, and 4 stays below the first threshold of
		// 5.
		Assert.False(PlayerData.AddXP(4));
		Assert.Equal(4, PlayerPrefs.GetInt("player_XP"));
		Assert.True(PlayerData.AddXP(1));
		Assert.Equal(1, PlayerPrefs.GetInt("player_Level"));
		Assert.Equal(8, PlayerPrefs.GetInt("player_XPToLevelup"));
		// 8 at level 1 reaches the 8 needed for level 2. Then 10 at level 2 reaches the 10 needed
		// for level 3. Past the table's end the last threshold, 10, stays.
		Assert.True(PlayerData.AddXP(8));
		Assert.True(PlayerData.AddXP(10));
		Assert.Equal(3, PlayerPrefs.GetInt("player_Level"));
		Assert.Equal(10, PlayerPrefs.GetInt("player_XPToLevelup"));
		Assert.Equal(0, PlayerPrefs.GetInt("player_XP"));
	}

	// hearts saved at a quit come back from the saved timestamps, one an interval (20 s), up to the maximum (4)
	[Theory]
	[InlineData(1, 10, 25, 2)]
	[InlineData(1, 10, 10, 1)]
	[InlineData(2, 3600, 3600, 4)]
	public void HeartsComeBackFromTheSavedTimes(int saved, int secondsSinceQuit, int secondsSinceLastHeart, int hearts)
	{
		SavedPlayer();
		Run.SaveHearts(saved, secondsSinceQuit, secondsSinceLastHeart);

		TestWorld.StartSandbox();

		// Rows traced: one heart with the last gain 25 s ago gets one 20 s interval back, making
		// 2. 10 s gets none. An hour is capped at 4.
		Assert.Equal(hearts, HeartsManager.Instance.currentHearts);
		Assert.Equal(hearts, PlayerPrefs.GetInt("hearts_count"));
		Assert.Equal("x" + hearts, GameObject.Find("Hearts").GetComponent<HeartsView>().heartCountText.text);
	}

	// no heart (J5's mistake): the popup instead of a run; a refill is asked of the store (unpaid: nothing), a paid answer
	// (sent here as the billing service would) gives 5 hearts and the popup closes
	[Fact]
	public void WithoutHeartsThePopupShowsAndARefillClosesIt()
	{
		SavedPlayer();
		Run.SaveHearts(0, 0, 0);
		StartRun();

		Assert.Equal(GameState.Starting, Game.CurrentGame.gameState);
		Assert.NotNull(GameObject.Find("OutOfHeartsPopup(Clone)"));
		Assert.Null(GameObject.Find("PowerupSelector(Clone)"));
		Assert.Equal(0, PlayerPrefs.GetInt("hearts_count"));
		Assert.EndsWith("0.99", GameObject.Find("PurchaseButton").GetComponent<ButtonController>().Caption);
		// The tap only calls the store plugin. Without a paid answer no hearts are added and the
		// popup stays.
		TestWorld.Tap("OutOfHeartsPopup(Clone)", "PurchaseLives");
		TestWorld.Step(1);
		// the purchase, with the device's loading indicator until the unpaid answer
		Assert.Equal(new[] { "IAB_PurchaseProduct(" + OutOfHeartsPopup.refillProductId + ", 1, True)", "IOS_ShowLoadingIndicator(Processing..., True)",
			"IOS_HideLoadingIndicator()" }, NativePlugin.Calls.Skip(NativePlugin.Calls.Count - 3));
		Assert.Equal(0, HeartsManager.Instance.currentHearts);
		Assert.NotNull(GameObject.Find("OutOfHeartsPopup(Clone)"));

		// The paid answer is the product id and quantity joined by a semicolon, sent to
		// PluginManager as the billing callback.
		GameObject.Find("PluginManager").SendMessage("purchaseSuccess", OutOfHeartsPopup.refillProductId + ";1");
		TestWorld.Step(2);
		Assert.Equal(5, HeartsManager.Instance.currentHearts);
		Assert.Null(GameObject.Find("OutOfHeartsPopup(Clone)"));
		Assert.Equal(MenuPage.Main, Menu.currentPage);
	}
}
