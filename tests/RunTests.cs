/*
 * Plays whole runs in the sandbox through taps, button presses and keys. The runs cover the
 * first-run tutorial, the powerup selector, stunts, coins, level recycling, crash and respawn,
 * powerups, the end of a run, pausing and the one-time tutorials. The static Run class holds the
 * moves the tests share. SavePlayer and SaveHearts shape PlayerPrefs before
 * TestWorld.StartSandbox, and OpenSelector and Start tap through the menus. Fly, Press and
 * HitTheLevel stand in for physics and touch, and End forces time-up and waits for the result
 * popup. Some helpers sleep on the wall clock because those delays in the game are timed that way.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// J5-J15, a run: start (first run; no hearts is in ProgressTests), powerups bought in the selector, lean and jump, stunts and score,
// coins, the endless level, crash and respawn, powerups in the run, run end and result, pause, tutorials.
public class RunTests
{
	[Fact]
	public void FirstRunShowsTheControlTutorialWhoseButtonStartsTheRun()
	{
		TestWorld.NewDataFolder();
		// A best combo saved before the first run is expected to be reset to 0 once the run
		// starts.
		PlayerPrefs.SetInt("goals_biggestComboScore", 900);
		TestWorld.StartSandbox();
		// the cross promotion shows from the run that brings the plays to its threshold
		Renderer[] crossPromo = GameObject.Find("CrossPromo").GetComponentsInChildren<Renderer>();
		Assert.NotEmpty(crossPromo);
		Assert.DoesNotContain(crossPromo, r => r.enabled);
		TestWorld.Tap("GameCamera", "HideStart");
		TestWorld.Tap("Menu", "startGame");

		// On a first run, Play shows the control tutorial instead of the selector, and the game
		// waits in Starting until its button is tapped.
		Assert.True(Run.Enabled("TutorialManager", "HideTutorialInGameplay"));
		Assert.Null(GameObject.Find("PowerupSelector(Clone)"));
		Assert.Equal(GameState.Starting, Game.CurrentGame.gameState);
		Assert.Equal(900, PlayerPrefs.GetInt("goals_biggestComboScore"));

		TestWorld.Tap("TutorialManager", "HideTutorialInGameplay");

		Assert.Equal(GameState.Playing, Game.CurrentGame.gameState);
		Assert.All(crossPromo, r => Assert.True(r.enabled));
		Assert.False(Run.Shows("HideTutorialInGameplay"));
		// Tapping the tutorial's button starts the run at normal speed, marks the first run done
		// and leaves 3 hearts.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("not", PlayerPrefs.GetString("FIRST_RUN_EVER"));
		Assert.Equal(3, PlayerPrefs.GetInt("hearts_count"));
		Assert.Equal(0, PlayerPrefs.GetInt("goals_biggestComboScore"));
		Assert.Equal(1000f, Game.CurrentGame.CurrentKart.driver.handToKartJoints[0].breakForce);
	}

	[Fact]
	public void SelectorBuysAPowerupWithAcornsAndTheRunUsesItUp()
	{
		TestWorld.NewDataFolder();
		Run.SavePlayer();
		TestWorld.StartSandbox();
		Run.OpenSelector();

		// Powerup0 is bought with hard currency and shows one left. The tap on Powerup1 only flips
		// the item and adds no powerup.
		TestWorld.Tap("Powerup0", "buyItem");
		TestWorld.Tap("Powerup1", "buyItem");

		Assert.Equal(65, PlayerPrefs.GetInt("player_hardCurrency"));
		Assert.Equal(1, PlayerPrefs.GetInt("player_powerup_0"));
		Assert.Equal("X1", GameObject.Find("Powerup0").GetComponent<PowerupSelectorItem>().itemsLeftCaption.text);
		Assert.Equal(ShopItemState.Flipped, GameObject.Find("Powerup1").GetComponent<PowerupSelectorItem>().state);
		Assert.Equal(0, PlayerPrefs.GetInt("player_powerup_1"));

		// Play consumes the bought powerup, so its saved count drops back to 0 and the speed boost
		// is active.
		TestWorld.Tap("Game", "startGame");

		Assert.Equal(GameState.Playing, Game.CurrentGame.gameState);
		Assert.Equal(0, PlayerPrefs.GetInt("player_powerup_0"));
		Assert.True(Game.HasSpeedboost);
	}

	[Fact]
	public void LeanOnTheGroundJumpsAndTheJumpButtonFlapsTheTail()
	{
		TestWorld.NewDataFolder();
		Run.SavePlayer();
		TestWorld.StartSandbox();
		Run.Start();
		TestWorld.Step(30);
		KartController kart = Game.CurrentGame.CurrentKart;
		Transform face = kart.driver.headBody.GetComponentInChildren<Quad>().transform;

		// Leaning while on the ground makes the kart jump without spending a tail flap, and it
		// turns the driver's face.
		Run.Press("LeanRight", 1);

		Assert.Equal(3, kart.tailFlaps);
		Assert.True(kart.rigidbody.velocity.y > 0);
		Assert.NotEqual(0f, face.localRotation.eulerAngles.z);

		Run.Press("JumpButton", 1);

		// The jump button spends one of the 3 flaps, and 30 steps later the flap is restored.
		Assert.Equal(2, kart.tailFlaps);
		TestWorld.Step(30);
		Assert.Equal(3, kart.tailFlaps);

		// a finger held on the button flaps once, when the press begins
		Run.Press("JumpButton", 5);
		Assert.Equal(2, kart.tailFlaps);
	}

	[Fact]
	public void AFlipWithAPerfectLandingBanksTheComboIntoTheScore()
	{
		TestWorld.NewDataFolder();
		Run.SavePlayer();
		TestWorld.StartSandbox();
		Run.Start();
		TestWorld.Step(30);

		// Traced: 70 frames in the air with one forward flip build a combo of 700 at multiplier 2,
		// banked after the landing as 1400.
		Run.Fly(-360, 70);

		Assert.Equal(700f, StuntSettings.Instance.comboScore);
		Assert.Equal(2f, StuntSettings.Instance.comboMultiplier);
		TestWorld.Step(170);
		Assert.Equal(1400f, Game.CurrentGame.scoreCounter.score);
		Assert.Equal("1400", HudController.Instance.scoreCounterCaption.text);
	}

	[Fact]
	public void ACoinPickedUpIsCreditedWhenTheResultPopupCloses()
	{
		TestWorld.NewDataFolder();
		Run.SavePlayer();
		// Seed 7 gives a level with coins. The kart is pushed 10 units a step until an uncollected
		// coin exists.
		Level.usePreferredSeed = true;
		Level.preferredSeed = 7;
		TestWorld.StartSandbox();
		Run.Start();
		Transform kart = Game.CurrentGame.CurrentKart.transform.parent;
		Vector3 start = kart.position;

		Assert.True(TestWorld.StepUntil(() =>
		{
			kart.position += new Vector3(10, 0, 0);
			return Run.Coins().Length > 0;
		}, 300));
		Coin coin = Run.Coins()[0];
		// The trigger is sent by hand with the driver's Hip collider, the way the engine would
		// report a touch.
		coin.gameObject.SendMessage("OnTriggerEnter", GameObject.Find("Hip").GetComponent<Collider>());
		kart.position = start;
		TestWorld.Step(5);

		Assert.True(coin.isCollected);
		Assert.Equal(1, Game.CurrentGame.scoreCounter.coins);
		Assert.Equal("1", HudController.Instance.coinCounterCaption.text);

		// The coin reaches the saved soft currency only when showMenu closes the result popup.
		Run.End();
		TestWorld.Tap("Game", "showMenu");

		Assert.Equal(1, PlayerPrefs.GetInt("player_softCurrency"));
		Assert.Equal(1, PlayerData.current.softCurrency);
	}

	[Fact]
	public void TheLevelRecyclesItsChunksAheadOfTheKart()
	{
		TestWorld.NewDataFolder();
		Run.SavePlayer();
		TestWorld.StartSandbox();
		Run.Start();
		Transform kart = Game.CurrentGame.CurrentKart.transform.parent;

		// 30 steps of 10 units each move the kart far enough that old chunks are removed and new
		// ones are added.
		for (int i = 0; i < 30; i++)
		{
			kart.position += new Vector3(10, 0, 0);
			TestWorld.Step(1);
		}
		TestWorld.Step(1);

		LevelChunk[] chunks = Run.Chunks();
		Assert.Equal(Level.Current.chunkCount, chunks.Length);
		Assert.True(Level.Current.chunkCounter >= 20);
		// The oldest chunk lies within chunkRemoveDistance chunk widths behind the kart, and the
		// newest lies ahead of it.
		Assert.True(chunks[0].transform.position.x > kart.position.x - LevelChunk.SCALE_X * Level.Current.chunkRemoveDistance);
		Assert.True(chunks[chunks.Length - 1].transform.position.x > kart.position.x);
		for (int i = 1; i < chunks.Length; i++)
		{
			float angle = chunks[i - 1].rotation * Mathf.Deg2Rad;
			// Each chunk starts where the one before ends: that chunk's position plus SCALE_X
			// along its rotation. A chunk at 0 degrees puts the next exactly SCALE_X further along
			// x.
			Vector3 expected = chunks[i - 1].transform.position + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * LevelChunk.SCALE_X;
			Assert.True(Vector3.Distance(expected, chunks[i].transform.position) < 0.01f);
		}
		Assert.True(chunks.Select(c => c.rotation).Distinct().Count() > 1);
	}

	[Fact]
	public void AHeadHitFailsTheComboAndTheKartRespawnsAfterTheDelay()
	{
		TestWorld.NewDataFolder();
		Run.SavePlayer();
		TestWorld.StartSandbox();
		Run.Start();
		TestWorld.Step(30);
		KartController crashed = Game.CurrentGame.CurrentKart;
		Rigidbody body = crashed.rigidbody;
		Run.Fly(-360, 30);
		// The forward flip builds a 500 combo that the head hit must throw away.
		Assert.Equal(500f, StuntSettings.Instance.comboScore);

		Run.HitTheLevel();

		Assert.Equal(0f, StuntSettings.Instance.comboScore);
		// The respawn delay runs on the wall clock, so the test sleeps for it plus 100 ms before
		// stepping.
		Thread.Sleep((int)(Game.CurrentGame.respawnDelay * 1000) + 100);
		TestWorld.Step(1);

		KartController respawned = Game.CurrentGame.CurrentKart;
		Assert.True(crashed == null);
		Assert.NotSame(crashed, respawned);
		Assert.Equal(GameState.Playing, Game.CurrentGame.gameState);
		// The new kart keeps the crashed kart's forward speed less crashSpeedPenalty. For example,
		// with a penalty of 0.25, a speed of 12 becomes 9.
		Assert.Equal(body.velocity.x * (1 - Game.CurrentGame.crashSpeedPenalty), respawned.rigidbody.velocity.x, 3);
		TestWorld.Step(30);
		// After 30 more steps only one kart and one ragdoll remain.
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(KartController)));
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(Ragdoll)));
		Assert.Equal(0f, Game.CurrentGame.scoreCounter.score);
		// the respawned kart falls onto the level, as the physics engine would drop it
		for (int i = 0; i < 100 && respawned.IsFlying; i++)
		{
			respawned.transform.parent.position += new Vector3(0, -0.1f, 0);
			TestWorld.Step(1);
		}
		Run.End();
	}

	[Fact]
	public void PowerupsBoostTheStartAndAddTime()
	{
		TestWorld.NewDataFolder();
		Run.SavePlayer();
		PlayerPrefs.SetInt("player_powerup_0", 1);
		PlayerPrefs.SetInt("player_powerup_1", 1);
		TestWorld.StartSandbox();
		Run.Start();
		KartController kart = Game.CurrentGame.CurrentKart;
		// The head start is found in the scene, and its force over one fixed step is the least
		// speed it must add.
		HeadStartPowerup headStart = (HeadStartPowerup)UnityEngine.Object.FindObjectsOfType(typeof(HeadStartPowerup))[0];

		float before = kart.rigidbody.velocity.x;
		TestWorld.Step(1);

		Assert.True(headStart.isActivated);
		Assert.True(kart.rigidbody.velocity.x - before >= headStart.force * Time.fixedDeltaTime);
		// The time powerup has already taken the timer below -9, and its owned count is used up.
		Assert.True(Game.CurrentGame.runTimer < -9);
		Assert.Equal(0, PlayerPrefs.GetInt("player_powerup_1"));

		TestWorld.Step(30);
		float timer = Game.CurrentGame.runTimer;
		Run.Fly(-360, 30);
		// A flip also takes more than 1.5 s off the timer.
		Assert.True(Game.CurrentGame.runTimer < timer - 1.5f);
		TestWorld.Step(60);
		Assert.True(headStart.isDone);
	}

	[Fact]
	public void TimeUpEndsTheRunSendsTheScoreAndShowsTheResult()
	{
		TestWorld.NewDataFolder();
		Run.SavePlayer();
		TestWorld.StartSandbox();
		// The account must be online first so the score can reach the test server.
		Assert.True(TestWorld.StepUntil(() => Leaderboard.instance.account.Online, 300));
		Run.Start();
		TestWorld.Step(30);
		Run.Fly(-360, 30);
		TestWorld.Step(170);
		int xp = PlayerData.current.Experience;

		Run.End();

		Assert.Equal(GameState.Crashed, Game.CurrentGame.gameState);
		Assert.Equal(GameOverReason.TimeUp, Game.CurrentGame.gameOverReason);
		Assert.False(Game.CurrentGame.CurrentKart.driver.isConscious);
		CrashedPopup popup = GameObject.Find("CrashedPopup(Clone)").GetComponent<CrashedPopup>();
		// The result popup counts its score up to 500, so the test steps until the text gets
		// there.
		Assert.True(TestWorld.StepUntil(() => popup.scoreText.text == "500", 100));
		// The server's account for the signed-in id records the 500 as its best, along with the
		// level's seed.
		Assert.True(TestWorld.StepUntil(() => TestWorld.Server.Accounts.Values.Any(a => a.FacebookId == "100001" && a.Best == 500), 300));
		int seed = Level.Current.seed;
		Assert.Equal(seed, TestWorld.Server.Accounts.Values.Single(a => a.FacebookId == "100001").Seed);

		// Play again closes the popup, credits the run, opens the selector again and starts a
		// level with a new seed.
		TestWorld.Tap("Game", "playAgain");

		Assert.True(popup == null);
		Assert.Equal(xp + 1, PlayerPrefs.GetInt("player_XP"));
		Assert.Equal(100, PlayerPrefs.GetInt("player_softCurrency"));
		Assert.NotNull(GameObject.Find("PowerupSelector(Clone)"));
		Assert.Equal(GameState.Starting, Game.CurrentGame.gameState);
		Assert.Equal(0f, Game.CurrentGame.scoreCounter.score);
		Assert.NotEqual(seed, Level.Current.seed);
	}

	[Fact]
	public void EscapePausesContinueResumesAndExitGoesToTheMenu()
	{
		TestWorld.NewDataFolder();
		Run.SavePlayer();
		TestWorld.StartSandbox();
		Run.Start();

		Input.PressKey(KeyCode.Escape);
		// Two steps let the key press reach the game before the pause is checked.
		TestWorld.Step(2);

		Assert.Equal(GameState.Paused, Game.CurrentGame.gameState);
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(GameObject.Find("PausePopup(Clone)"));

		// The pause command toggles, so tapped while paused it resumes at time scale 1.
		TestWorld.Tap("Game", "pauseGame");
		TestWorld.Step(1);

		Assert.Equal(GameState.Playing, Game.CurrentGame.gameState);
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameObject.Find("PausePopup(Clone)"));

		Input.PressKey(KeyCode.Escape);
		TestWorld.Step(2);
		// showMenu from the pause popup ends the run and returns to the main menu panel.
		TestWorld.Tap("Game", "showMenu");

		Assert.Equal(GameState.Starting, Game.CurrentGame.gameState);
		Assert.Null(GameObject.Find("PausePopup(Clone)"));
		Assert.True(Menu.IsVisible);
		Assert.True(GameObject.Find("MainMenu").GetComponent<MenuPanel>().visible);
	}

	[Fact]
	public void TutorialsShowOnceSaveTheirFlagsAndReleaseTheButtons()
	{
		TestWorld.NewDataFolder();
		Run.SavePlayer();
		TestWorld.StartSandbox();
		TestWorld.Tap("GameCamera", "HideStart");
		TestWorld.Tap("Menu", "startGame");

		// A returning player's first Play shows the powerup tutorial, and the selector's Play
		// stays disabled until it is closed.
		Assert.True(Run.Shows("HidePowerupTutorial"));
		Assert.False(Run.Enabled("Game", "startGame"));

		Run.CloseTutorial("HidePowerupTutorial");

		Assert.True(Run.Enabled("Game", "startGame"));
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial_shown_" + (int)TutorialPhase.Powerup));
		Assert.Equal(1, PlayerPrefs.GetInt("poweruptutorial_shown_0"));

		// Back at the menu the shop tutorial comes up and blocks Play.
		TestWorld.Tap("Game", "showMenu");

		Assert.True(Run.Enabled("GameCamera", "HideShopTutorial"));
		Assert.False(Run.Enabled("Menu", "startGame"));

		TestWorld.Tap("GameCamera", "HideShopTutorial");

		Assert.False(Run.Shows("HideShopTutorial"));
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial_shown_" + (int)TutorialPhase.Store));
		Assert.False(Run.Enabled("GameCamera", "shopToMain"));

		// Closing the kart shop popup saves its flag and enables the way back to the main menu.
		TestWorld.Tap("TutorialManager", "HidePopup");

		Assert.Equal(1, PlayerPrefs.GetInt("tutorial_shown_" + (int)TutorialPhase.KartShop));
		Assert.True(Run.Enabled("GameCamera", "shopToMain"));

		// A second round trip shows neither tutorial and leaves Play enabled, since their flags
		// are saved.
		TestWorld.Tap("GameCamera", "shopToMain");
		TestWorld.Tap("Menu", "startGame");
		TestWorld.Tap("Game", "showMenu");

		Assert.False(Run.Shows("HidePowerupTutorial"));
		Assert.False(Run.Shows("HideShopTutorial"));
		Assert.True(Run.Enabled("Menu", "startGame"));
	}
}

// Drives a run as the player does (taps, presses, keys) and, where the engine stand-in simulates no physics, moves
// the kart as the physics engine would.
public static class Run
{
	// a player who has seen the start screen before: Play opens the powerup selector
	public static void SavePlayer()
	{
		PlayerPrefs.SetString("FIRST_RUN_EVER", "not");
	}

	// hearts as HeartsManager saves them at a quit, the times given as seconds before now
	public static void SaveHearts(int count, int secondsSinceQuit, int secondsSinceLastHeart)
	{
		PlayerPrefs.SetInt("hearts_data_exists", 1);
		PlayerPrefs.SetInt("hearts_count", count);
		// Both times are local times written with DateTime.ToString in the current culture.
		PlayerPrefs.SetString("hearts_last_rec_time", DateTime.Now.AddSeconds(-secondsSinceQuit).ToString());
		PlayerPrefs.SetString("hearts_last_gain_time", DateTime.Now.AddSeconds(-secondsSinceLastHeart).ToString());
	}

	// start screen, Play, and the powerup tutorial's button once it shows
	public static void OpenSelector()
	{
		TestWorld.Tap("GameCamera", "HideStart");
		TestWorld.Tap("Menu", "startGame");
		// The tutorial is closed only if its button is there, since a player who has closed it
		// before does not see it again.
		if (Shows("HidePowerupTutorial"))
		{
			CloseTutorial("HidePowerupTutorial");
		}
	}

	// the selector's Play
	public static void Start()
	{
		OpenSelector();
		TestWorld.Tap("Game", "startGame");
		// Start fails the test at once if the run did not begin, for example when a tutorial or a
		// missing heart holds the game in Starting.
		Assert.Equal(GameState.Playing, Game.CurrentGame.gameState);
	}

	// the popup's button fades in (wall clock) before it takes a tap
	public static void CloseTutorial(string command)
	{
		Assert.True(TestWorld.StepUntil(() => Enabled("GameCamera", command), 300));
		TestWorld.Tap("GameCamera", command);
	}

	// a tutorial popup is up: a button carries its command
	public static bool Shows(string command)
	{
		// True when any button in the scene carries the command, whatever its target or state.
		return UnityEngine.Object.FindObjectsOfType(typeof(ButtonController)).Cast<ButtonController>().Any(b => b.Command == command);
	}

	public static bool Enabled(string target, string command)
	{
		// Stricter than Shows: the button must also point at an object with the given name and be
		// in the Enabled state.
		return UnityEngine.Object.FindObjectsOfType(typeof(ButtonController)).Cast<ButtonController>().Any(b =>
			b.TargetObject != null && b.TargetObject.name == target && b.Command == command && b.State == ButtonController.ButtonState.Enabled);
	}

	// a finger on the button for some frames, then lifted
	public static void Press(string button, int frames)
	{
		Press(GameObject.Find(button).GetComponent<ButtonController>(), frames);
	}

	public static void Press(ButtonController button, int frames)
	{
		// The press lands at the screen point of the centre of the button's bounding box, as seen
		// by the main camera.
		Vector3 screen = Program.ScreenPoint(Camera.main, button.boundingBox.center);
		Input.SetMouse(screen, true);
		TestWorld.Step(frames);
		Input.SetMouse(screen, false);
		// One step after the release lets the game see the press end.
		TestWorld.Step(1);
	}

	// the kart thrown up off the ground, turned by degrees (negative: forwards) at 20 a frame, set down level after
	// frames in the air, and on its wheels again
	public static void Fly(float degrees, int frames)
	{
		Transform kart = Game.CurrentGame.CurrentKart.transform.parent;
		Vector3 ground = kart.position;
		// The kart is lifted 20 units above its ground position for the whole flight.
		kart.position = ground + new Vector3(0, 20, 0);
		// Traced: -360 degrees gives 18 turns of -20 degrees in frames 6 to 23, so 30 frames hold
		// them all. -720 needs 36 turns in frames 6 to 41, which fit only with 70 frames.
		int turns = (int)Mathf.Abs(degrees / 20);
		for (int i = 1; i <= frames; i++)
		{
			if (i > 5 && i <= 5 + turns)
			{
				kart.rotation = Quaternion.Euler(0, 0, Mathf.Sign(degrees) * 20 * (i - 5));
			}
			TestWorld.Step(1);
		}
		// Back at its ground position and level, 5 steps let the landing register.
		kart.rotation = Quaternion.identity;
		kart.position = ground;
		TestWorld.Step(5);
	}

	// the driver's head hits the ground, as the engine reports it
	public static void HitTheLevel()
	{
		Collision hit = new Collision();
		// The collision names the oldest chunk's collider object as what the head struck.
		hit.gameObject = Chunks()[0].colliderObject.gameObject;
		Game.CurrentGame.CurrentKart.driver.headBody.gameObject.SendMessage("OnCollisionEnter", hit);
	}

	// time up; once the driver is knocked out, the end-popup delay (wall clock) passes and the result shows
	public static void End()
	{
		// Setting the timer to runTime makes the game end the run as time-up on a later step, and
		// 100 steps are allowed for that.
		Game.CurrentGame.runTimer = Game.CurrentGame.runTime;
		Assert.True(TestWorld.StepUntil(() => Game.CurrentGame.runTimer > Game.CurrentGame.runTime && !Game.CurrentGame.CurrentKart.driver.isConscious, 100));
		// The popup delay is wall-clock time, so the thread sleeps for it plus 100 ms before
		// stepping on.
		Thread.Sleep((int)(Game.CurrentGame.showPopupAfterCrashThreshold * 1000) + 100);
		Assert.True(TestWorld.StepUntil(() => GameObject.Find("CrashedPopup(Clone)") != null, 60));
		TestWorld.Step(1);
	}

	public static Coin[] Coins()
	{
		// Only coins not yet collected, in the order the scene returns them.
		return UnityEngine.Object.FindObjectsOfType(typeof(Coin)).Cast<Coin>().Where(c => !c.isCollected).ToArray();
	}

	// the level's chunks from the oldest to the newest
	public static LevelChunk[] Chunks()
	{
		// Sorting by x puts the oldest chunk first, because the level grows along positive x.
		return UnityEngine.Object.FindObjectsOfType(typeof(LevelChunk)).Cast<LevelChunk>().OrderBy(c => c.transform.position.x).ToArray();
	}
}
