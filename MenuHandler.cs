/*
 * Drives the front-end menus: on its first frame it reveals the start screen, and it swaps the
 * main and shop panels, opens credits and popups, shows tutorial pages and fades menu music in and
 * out. Start publishes the instance through Current and arms a one-time setup that the first
 * Update performs. Panels are hidden by disabling child renderers, hiding child buttons and
 * pushing the panel far back on z. They are shown by undoing all three. Each overlay locks the
 * scene's enabled buttons and scroll boxes through LockButtons, and its hide call releases them.
 */
using UnityEngine;

using System.Collections.Generic;

public class MenuHandler : MonoBehaviour {
	public GameObject MainMenu;
	public GameObject ShopMenu;
	public GameObject StartScreen;
	
	public AudioSource menuMusic;
	public float menuMusicVolume;
	
	/// <summary>
	/// Volume the music fades toward; PlayMenuMusic and StopMenuMusic set it, and UpdateMenuMusic
	/// does the actual fading.
	/// </summary>
	private float targetVolume;
		
	/// <summary>
	/// Playback starts only when player data exists, music is enabled and the source is not already
	/// playing, but the target volume is raised in every case.
	/// </summary>
	void PlayMenuMusic() {
		targetVolume = menuMusicVolume;
		if (PlayerData.current && PlayerData.current.MusicEnabled && !menuMusic.isPlaying) {
			menuMusic.Play();	
		}
	}
	void StopMenuMusic() {
		targetVolume = 0;
	}
	void UpdateMenuMusic() {
		// Each frame this moves 12.5% of the remaining gap, aiming at zero whenever music is
		// disabled or there is no player data. A fade-out from 1.0 leaves 0.875^n, which drops
		// below 0.05 after 23 frames.
		menuMusic.volume = Mathf.Lerp(menuMusic.volume, (PlayerData.current && PlayerData.current.MusicEnabled)?targetVolume:0, 0.125f);
		if (targetVolume == 0 && menuMusic.volume < 0.05f && menuMusic.isPlaying) {
			menuMusic.Stop();
		}
	}
	// Use this for initialization
	void Start () {
		firstTime = true;
		Current = this;
	}
	private bool firstTime;
	public static MenuHandler Current;
	// Update is called once per frame
	void Update () {
		// Runs once, on the first frame after Start: it requests the store's product list, hides
		// both menu panels, reveals the start screen and starts the music.
		if (firstTime) {
			Shop.Instance.RequestProductList();
			firstTime = false;
			HideMain();
			HideShop();
			foreach (var r in this.StartScreen.GetComponentsInChildren<Renderer>()) {
				r.enabled = true;
			}
			PlayMenuMusic();
		}
		UpdateMenuMusic();
		
		// Retries a challenge tutorial that ShowChallengeTutorial deferred while a level-up popup
		// was open. The flag is cleared first, and the call sets it again if the popup is still
		// there.
		if (challengeTutorialRequested) {
			challengeTutorialRequested = false;
			ShowChallengeTutorial();
		}
	}
	
	public Transform heartsReceivedPopupPrefab;
	
	/// <summary>
	/// Buttons are locked before the popup is spawned under the object named Middle Center, at z
	/// -20. Nothing in this method releases them.
	/// </summary>
	public HeartsReceivedPopup ShowHeartReceivedPopup() {
		LockButtons();
		Transform t = (Transform)Instantiate(heartsReceivedPopupPrefab);		
		t.parent = GameObject.Find("Middle Center").transform;
		t.localPosition = new Vector3(0,0,-20);
		return t.GetComponent<HeartsReceivedPopup>();
	}

	
	void shopToMain() {
		HideShop();
		ShowMain();
		GameObject.Find("MainMenu").GetComponent<MenuPanel>().visible = true;
	}
 	
	public void HideStart() {
		// Marks the first launch ever in player prefs and, on that launch only, sets
		// Game.DontShowPowerupMenu.
		if (!PlayerPrefs.HasKey("FIRST_RUN_EVER")) {
			PlayerPrefs.SetString("FIRST_RUN_EVER", "not");
			Game.DontShowPowerupMenu = true;
		}
		Destroy(StartScreen);		
		ShowMain();
		StopMenuMusic();
		MainMenu.SendMessage("startGame");
	}
	public void HideMain() {
		foreach (var b in MainMenu.GetComponentsInChildren<ButtonController>()) {
			b.Hide();
		}
		foreach (var r in MainMenu.GetComponentsInChildren<Renderer>()) {
			r.enabled = false;
		}
		var pos = MainMenu.transform.localPosition;
		// A z of 100000 parks the hidden panel far behind the visible layers; ShowMain restores z
		// 11 and ShowShop uses z 1.
		pos.z = 100000;
		MainMenu.transform.localPosition = pos;
		
	}
	public void ShowMain() {
		
		PlayMenuMusic();
		Menu.currentPage = MenuPage.Main;
		GameObject.Find("MainMenu").GetComponent<MenuPanel>().visible = true;
		
		foreach (var b in MainMenu.GetComponentsInChildren<ButtonController>()) {
			b.Show();
		}
		foreach (var r in MainMenu.GetComponentsInChildren<Renderer>()) {
			r.enabled = true;
		}
		
		var pos = MainMenu.transform.localPosition;
		pos.z = 11;
		MainMenu.transform.localPosition = pos;

	}
	
	public void HideShop() {
		foreach (var b in ShopMenu.GetComponentsInChildren<ButtonController>()) {
			b.Hide();
		}
		foreach (var r in ShopMenu.GetComponentsInChildren<Renderer>()) {
			r.enabled = false;
		}
		var pos = ShopMenu.transform.localPosition;
		pos.z = 100000;
		ShopMenu.transform.localPosition = pos;
	}
	public void ShowShop() {
		Menu.currentPage = MenuPage.Shop;
		Debug.Log("showShop");
		HideMain();
		foreach (var b in ShopMenu.GetComponentsInChildren<ButtonController>()) {
			b.Show();
		}
		foreach (var r in ShopMenu.GetComponentsInChildren<Renderer>()) {
			r.enabled = true;
		}
		
		var pos = ShopMenu.transform.localPosition;
		pos.z = 1;
		ShopMenu.transform.localPosition = pos;
		ShopItemBar.Show();
	}
	
	public void ShowSCShop() {
		Game.CurrentGame.showMenu();
		HideMain();
		ShowShop();
		ShopItemBar.current.showCategory("4");
		ShopItemBar.current.showIdInCurrentCategory(1);
	}
	public void ShowHCShop() {
		Game.CurrentGame.showMenu();
		HideMain();
		ShowShop();
		ShopItemBar.current.showCategory("4");
		ShopItemBar.current.showIdInCurrentCategory(5);
	}
	public ShopItem GetCurrencyBundle(CurrencyType currency, int referenceValue) {
		// Hard currency maps to entry 5 and soft currency to entry 1, the same ids that ShowHCShop
		// and ShowSCShop select. The lookup then asks category 4 for an item matching
		// referenceValue.
		int catId = (currency== CurrencyType.Hard?4:0) + 1;
		ShopItem si = ShopItemBar.current.getItemOfValue(4, catId,referenceValue);
		Debug.Log("Shop item found: " + si.itemName);
		return si;
	} 
	public void ShowSCShop(int minValue) {
		Game.CurrentGame.showMenu();
		HideMain();
		ShowShop();
		ShopItemBar.current.showCategory("4");		
		ShopItemBar.current.showIdOfValue(0,minValue);
	}
	public void ShowHCShop(int minValue) {
		Game.CurrentGame.showMenu();
		HideMain();
		ShowShop();
		ShopItemBar.current.showCategory("4");
		ShopItemBar.current.showIdOfValue(4,minValue);
	}
	
	public Transform creditsPrefab;
	Transform currentCreditsWindow = null;
	
	public void ShowCredits() {
		// An open window is destroyed first. Unity destroys objects only at the end of the frame,
		// so the next check still sees the window, and a call made while credits are showing
		// closes them instead of opening a new copy.
		if (currentCreditsWindow) {
			HideCredits();
		}
		if (!currentCreditsWindow) {
			LockButtons();
			currentCreditsWindow = (Transform)Instantiate(creditsPrefab);
			currentCreditsWindow.parent = GameObject.Find("Menu").transform;
			currentCreditsWindow.localPosition = new Vector3(0,0,-11);
		}
	}
	
	public void HideCredits() {  
		if (currentCreditsWindow) {			
			Destroy(currentCreditsWindow.gameObject);
			ReleaseButtons();
		}		
	}	
	
	static public bool IsTutorialVisible{get;set;}
	
	public   void ShowShopTutorial() {
		PlayMenuMusic();
		// Each tutorial-show call opens its page only if TutorialManager reports that phase as not
		// yet shown. It locks the buttons before sending ShowTutorial with the page number.
		if (!TutorialManager.IsShown(TutorialPhase.Store)) {
			IsTutorialVisible = true;

			LockButtons();
			GameObject.Find("TutorialManager").SendMessage("ShowTutorial", (int)TutorialPage.ShopGreetings);
		}
	}	
	
	public void ShowKartShopTutorial() {
		if (!TutorialManager.IsShown(TutorialPhase.KartShop)) {
			IsTutorialVisible = true;
			
			LockButtons();
			GameObject.Find("TutorialManager").SendMessage("ShowTutorial", (int) TutorialPage.KartShop);
		}
	}
	public void HideShopTutorial() {
		ReleaseButtons();
		IsTutorialVisible = false;		
		GameObject.Find("TutorialManager").SendMessage("HidePopup");
		ShowShop();
	}	
	
	public void ShowChallengeTutorial() {
		if (!TutorialManager.IsShown(TutorialPhase.Challenge)) {
			// While a level-up popup is open, the tutorial waits, and the request flag makes
			// Update try again on the next frame.
			if (!Menu.CurrentLevelUpPopup) {
				IsTutorialVisible = true;
			
				LockButtons();
				GameObject.Find("TutorialManager").SendMessage("ShowTutorial",(int)TutorialPage.Challenge);
			}
			else {
				challengeTutorialRequested = true;
			}
		}
	}
	private bool challengeTutorialRequested = false;
	
	public void HideChallengeTutorial() {
		IsTutorialVisible = false;
		ReleaseButtons();	
		GameObject.Find("TutorialManager").SendMessage("HidePopup");
	}	
	
	public void ShowPowerupTutorial() {
		if (TutorialManager.CanShowPowerupTutorial()) {
			IsTutorialVisible = true;			
			LockButtons();
			GameObject.Find("TutorialManager").SendMessage("ShowTutorial",(int)TutorialPage.PowerUp);
		}
	}	
	public void HidePowerupTutorial() {
		IsTutorialVisible = false;
		ReleaseButtons();	
		GameObject.Find("TutorialManager").SendMessage("HidePopup");
	}	
	/// <summary>
	/// Holds the buttons that LockButtons disabled, so ReleaseButtons re-enables only those. The
	/// list is created on the first lock.
	/// </summary>
	private List<ButtonController> lockedButtons = null;
	
	public void LockButtons() {
		if (lockedButtons == null) {
			lockedButtons = new List<ButtonController>();
		}		 
		var buttons = FindObjectsOfType(typeof(ButtonController)) as ButtonController[];
		
		foreach (var btn in buttons) {
			// Only Enabled or Clicked buttons are taken, so a second lock adds just the buttons
			// that appeared since the first one. A single ReleaseButtons call then re-enables the
			// whole list.
			if (btn.State == ButtonController.ButtonState.Enabled ||
				btn.State == ButtonController.ButtonState.Clicked) {
				btn.Disable();	
				lockedButtons.Add(btn);
			}
		}
		// Lock all scrollboxes
		var scrollers = FindSceneObjectsOfType(typeof(ScrollBox)) as ScrollBox[];
		foreach (var scroller in scrollers) {
			scroller.locked = true;
		}
	}
	
	public void ReleaseButtons() {
		// Entries are popped from the end, and objects destroyed in the meantime are skipped
		// because Unity's boolean check reports them as false.
		while (lockedButtons.Count > 0) {			
			if (lockedButtons[lockedButtons.Count-1])
				lockedButtons[lockedButtons.Count-1].Enable();
			lockedButtons.RemoveAt(lockedButtons.Count-1);
		}	
		var scrollers = FindSceneObjectsOfType(typeof(ScrollBox)) as ScrollBox[];
		foreach (var scroller in scrollers) {
			scroller.locked = false;
		}
	}	
}
