/*
 * Runs the menu's per-frame housekeeping and its popups through a static instance set in Start,
 * which ShowPopup and InvokeLevelUpPopup rely on. Each frame it advances its own wall-clock
 * DeltaTime and UpTime and handles Escape. On the main page Escape toggles a quit-confirmation
 * popup; elsewhere it returns from the shop to the main page. It raises OnShow or OnHide when
 * IsVisible changes. ShowMain opens the level-up popup when one is requested, but it is postponed
 * while a StartScreen object exists. Closing it, like ShowMain without it, triggers the shop
 * tutorial on GameCamera.
 */
using System;
using UnityEngine;

public class Menu : MonoBehaviour {

	
	public Game game;
	DateTime currentTime;


	
	public static MenuPage currentPage;
	private static bool _isVisible;
	
	public bool visible = false;
	bool _visible = false;
	public Transform popupPrefab;
	public Transform leaderboardPrefab;
	
	public static float DeltaTime {get;private set;}
	public static float UpTime {get;private set;}

	public static bool IsVisible {get; set;}
	
	public static MenuHiddenDelegate OnHide;
	public static MenuShownDelegate OnShow;

	private static Menu instance;
	
	void Start () {
		Menu.instance = this;
		
		Menu.IsVisible = true;
		
		DeltaTime = 0;
		UpTime = 0;
		currentTime = DateTime.Now;
		
		OnHide += onHide;
		OnShow += onShow;
		
		AdManager.CreateAd(AdManager.AdSize.IAB_MRECT,AdManager.AdPosition.LEFT,AdManager.AdPosition.TOP, false);
		
        Leaderboard.CreateLeaderboard(transform,leaderboardPrefab);
		
		
		currentPage = MenuPage.Main;

	}

	bool levelupPopupRequestedOnStart = false;
	void Update () {
		
		// A request made while the start screen existed is retried here a frame later;
		// InvokeLevelUpPopup sets the flag again if the start screen is still present.
		if (levelupPopupRequestedOnStart) {
			levelupPopupRequestedOnStart = false;
			InvokeLevelUpPopup();
		}

		if (IsVisible && Input.GetKeyDown(KeyCode.Escape)) {
			if (currentPage == MenuPage.Main) {
				// Escape on the main page opens the confirmation popup, and a second press while
				// it is open closes it; menu buttons stay locked while it is shown.
				if (currentExitPopup == null) {
					MenuHandler.Current.LockButtons();
					
					Transform popup = (Transform)Instantiate(exitPopupPrefab);
					popup.parent = GameObject.Find("Middle Center").transform;
					popup.localPosition = new Vector3(0, 0, -40);
					
					
					currentExitPopup = popup.GetComponent<Popup>();
					
					currentExitPopup.button0target = "";
					currentExitPopup.button0command = "";
					currentExitPopup.button1target = "";
					currentExitPopup.button1command = "";
					
					currentExitPopup.button0.OnClicked = exit_cancel;
					currentExitPopup.button1.OnClicked = exit_ok;
					
					
				} else {
					Destroy(currentExitPopup.gameObject);
					MenuHandler.Current.ReleaseButtons();
				}
			} else {
				MenuHandler.Current.HideShop();
				MenuHandler.Current.ShowMain();
			}
		}
		
		visible = (game.gameState == GameState.Playing ? false : true);
		
		if (visible != _visible) {
			_visible = visible;
		}
		
		
		// Measured from the system clock, e.g. 16 ms between frames gives 0.016, and summed into
		// UpTime.
		DeltaTime = (float)(DateTime.Now - currentTime).TotalMilliseconds / 1000;
		currentTime = DateTime.Now;
		UpTime += DeltaTime;
		
		
		// OnShow or OnHide fires once per change of IsVisible, found by comparing with the value
		// seen on the previous frame.
		if (IsVisible != _isVisible) {
			if (IsVisible) {
				if (OnShow != null) OnShow();	
			} else {
				if (OnHide != null) OnHide();	
			}
			_isVisible = IsVisible;
		}
	}
	
	private Popup currentExitPopup;
	public Transform exitPopupPrefab;
	void exit_ok(ButtonController sender)
	{
		Application.Quit();
	}
	void exit_cancel(ButtonController sender)
	{
		if (currentExitPopup != null) Destroy(currentExitPopup.gameObject);
		MenuHandler.Current.ReleaseButtons();
	}

	void startGame() {
		Camera.main.SendMessage("StopMenuMusic");
		game.resetGame();
		IsVisible = false;
		GameObject.Find("MainMenu").SendMessage("Hide");
		game.showPowerupSelector();
	}
	
	/// <summary>
	/// Sets IsVisible before creating the popup, so OnShow fires on the next Update if the menu was
	/// hidden.
	/// </summary>
	public static void ShowPopup(string caption, string content, params string[] buttons) {
		Menu.IsVisible = true;
		
		Transform popup = (Transform)Instantiate(instance.popupPrefab);
		popup.parent = instance.transform;
		popup.localPosition = new Vector3(0, 0, -8);
		
		popup.GetComponent<Popup>().SetContent(caption, content, buttons);
	}
	
	public static bool ShowLevelUpPopup {get;set;}
	
	public static Transform LevelUpPopupParent {get;set;}
	
	public static Transform CurrentLevelUpPopup {get;private set;}
	
	public static Transform levelUpPopUpPrefab;

	
	public static void InvokeLevelUpPopup()
    {
		if (GameObject.Find("StartScreen")) {
			instance.levelupPopupRequestedOnStart = true;
			return;
		}
		// The flag is cleared here, so a later ShowMain does not open a second level-up popup.
		ShowLevelUpPopup = false;
		Transform popup = (Transform)Instantiate(levelUpPopUpPrefab);
		popup.parent = LevelUpPopupParent;
        CurrentLevelUpPopup = popup;
		popup.localPosition = new Vector3(0, 0, -35);
		popup.GetComponent<LevelUpPopUp>().OnClose += OnLevelUpPopUpClosed;
	}
	
	public static void ShowMain () {
		GameObject.Find("MainMenu").SendMessage("Show");
		IsVisible = true;
		
		currentPage = MenuPage.Main;
        if (ShowLevelUpPopup)
        {
            InvokeLevelUpPopup();
        }
        else
        {

            GameObject.Find("GameCamera").SendMessage("ShowShopTutorial");

        }
    }

	private static void OnLevelUpPopUpClosed()
	{
		GameObject.Find("GameCamera").SendMessage("ShowShopTutorial");
	}

	private void onShow()
	{
	    
	}

	private void onHide()
	{
	    
	}


    
}
