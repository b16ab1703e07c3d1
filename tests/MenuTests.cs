/*
 * Plays through the front menus from a fresh data folder by tapping named handlers, pressing
 * Escape and pressing buttons. It then checks the page Menu reports, which popups exist, the Play
 * button's state and what PlayerPrefs and PlayerData hold. ToMainMenu is the usual start, while
 * the last test saves the first-run mark itself before the sandbox starts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J2 start screen to main menu, J3 back key, J4 settings (music and sound saved, credits, invite).
public class MenuTests
{
	// a touch lifted over a button that acts only through OnClicked (no Command)
	static ButtonController Button(string name)
	{
		// Last picks whichever of several same-named buttons comes last, and throws if none
		// matches.
		return Object.FindObjectsOfType(typeof(ButtonController)).Cast<ButtonController>().Last(b => b.name == name);
	}

	static void ToMainMenu()
	{
		TestWorld.NewDataFolder();
		TestWorld.StartSandbox();
		TestWorld.Tap("GameCamera", "HideStart");
	}

	static void Escape()
	{
		Input.PressKey(KeyCode.Escape);
		// One step lets the frame's input handling see the key.
		TestWorld.Step(1);
	}

	[Fact]
	public void StartTapShowsTheMainMenuAndSavesTheFirstRun()
	{
		ToMainMenu();

		// The first start marks FIRST_RUN_EVER and skips the power-up selector; a profile already
		// marked, as in the last test, gets the selector.
		Assert.Equal("not", PlayerPrefs.GetString("FIRST_RUN_EVER"));
		Assert.True(Game.DontShowPowerupMenu);
		Assert.Null(GameObject.Find("StartScreen"));
		Assert.True(GameObject.Find("MainMenu").GetComponent<MenuPanel>().visible);
		Assert.Equal(MenuPage.Main, Menu.currentPage);
		Assert.Equal(ButtonController.ButtonState.Enabled, Button("PlayButton").State);
	}

	[Fact]
	public void EscapeOpensTheExitPopupOnTheMainMenuAndReturnsFromTheShop()
	{
		ToMainMenu();

		Escape();
		Popup exit = GameObject.Find("ExitPopup(Clone)").GetComponent<Popup>();
		Assert.Equal(ButtonController.ButtonState.Disabled, Button("PlayButton").State);
		// While the exit popup is up, Play is disabled. button0 closes the popup and re-enables
		// Play, while button1 further down asks to quit.
		TestWorld.Press(exit.button0);
		Assert.Null(GameObject.Find("ExitPopup(Clone)"));
		Assert.Equal(ButtonController.ButtonState.Enabled, Button("PlayButton").State);

		TestWorld.Tap("GameCamera", "ShowShop");
		// Dismisses the tutorial popup the shop brings up on this fresh profile, so Escape reaches
		// the shop page.
		TestWorld.Tap("TutorialManager", "HidePopup");
		Assert.Equal(MenuPage.Shop, Menu.currentPage);
		Escape();
		Assert.Equal(MenuPage.Main, Menu.currentPage);
		Assert.Null(GameObject.Find("ExitPopup(Clone)"));
		Assert.Equal(ButtonController.ButtonState.Enabled, Button("PlayButton").State);

		Escape();
		TestWorld.Press(GameObject.Find("ExitPopup(Clone)").GetComponent<Popup>().button1);
		Assert.True(PlayerLoop.QuitRequested);
	}

	[Fact]
	public void SettingsSwitchMusicAndSoundAndOpenCreditsAndInvite()
	{
		ToMainMenu();

		TestWorld.Tap("Settings", "Switch");
		// The settings panel takes frames to open, so up to 60 steps are allowed for its buttons
		// to enable before they are pressed.
		Assert.True(TestWorld.StepUntil(() => Button("SoundButton").State == ButtonController.ButtonState.Enabled, 60));
		// Each press turns its setting off, saved as 0 in PlayerPrefs and mirrored in PlayerData.
		TestWorld.Press(Button("MusicButton"));
		TestWorld.Press(Button("SoundButton"));
		Assert.Equal(0, PlayerPrefs.GetInt("settings_music"));
		Assert.Equal(0, PlayerPrefs.GetInt("settings_sfx"));
		Assert.False(PlayerData.current.MusicEnabled);
		Assert.False(PlayerData.current.SfxEnabled);

		TestWorld.Tap("GameCamera", "ShowCredits");
		Assert.NotNull(GameObject.Find("CreditsPopup(Clone)"));
		TestWorld.Tap("GameCamera", "HideCredits");
		Assert.Null(GameObject.Find("CreditsPopup(Clone)"));

		TestWorld.Tap("Settings", "invite");
		Assert.NotNull(GameObject.Find("InvitePopup(Clone)"));
		TestWorld.Tap("InvitePopup(Clone)", "close");
		Assert.Null(GameObject.Find("InvitePopup(Clone)"));
		Assert.Equal(ButtonController.ButtonState.Enabled, Button("PlayButton").State);
	}

	// a player who has started before gets the power-up selector on Play; a second Escape closes the exit popup
	[Fact]
	public void ALaterStartShowsTheSelectorAndASecondEscapeClosesTheExitPopup()
	{
		TestWorld.NewDataFolder();
		PlayerPrefs.SetString("FIRST_RUN_EVER", "not");
		TestWorld.StartSandbox();
		TestWorld.Tap("GameCamera", "HideStart");
		Assert.False(Game.DontShowPowerupMenu);

		Escape();
		// The second Escape dismisses the popup the first one opened, without quitting.
		Escape();
		Assert.Null(GameObject.Find("ExitPopup(Clone)"));
		Assert.False(PlayerLoop.QuitRequested);

		TestWorld.Tap("Menu", "startGame");
		Assert.NotNull(GameObject.Find("PowerupSelector(Clone)"));
		Assert.False(GameObject.Find("MainMenu").GetComponent<MenuPanel>().visible);
	}
}
