/*
 * Tracks which tutorial popups the player has seen, creates them on request, and saves that record
 * to PlayerPrefs. Start loads the saved flags and publishes the instance through Instance, which
 * the static IsShown and CanShowPowerupTutorial read, so those must not be called before Start.
 * ShowTutorial replaces any open popup with a new one under the Menu object and marks it shown.
 * HidePopup destroys the popup and saves, while HideTutorialInGameplay destroys it and starts the
 * game. Powerup tutorials advance from SpeedBoost to ExtraOil to Insurance, each gated by the
 * player's level.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour 
{
	public static TutorialManager Instance { get; set; }
		
	public Transform[] popupPrefabs;

	private bool[] tutorialShown;
	private bool[] powerupTutorialShown;
	public PowerupPopup.PowerupPopupPhase powerupTutorialPhase;

	private Transform currentPopup;

	public bool dontSaveTutorialState = false;
	
	void Start () 
	{
		// LoadShownTutorials overwrites this with the saved phase, which reads as 0, the first
		// enum value, when no key exists.
		powerupTutorialPhase = PowerupPopup.PowerupPopupPhase.SpeedBoost;
		
		LoadShownTutorials();
		
		Instance = this;
	}
	
	public static bool IsShown (TutorialPhase p)
	{
		return Instance.tutorialShown[(int)p];
	}
	
	void Update () 
	{
	
	}
	
	/// <summary>
	/// Returns true at most once per powerup. The first call after the player's level reaches that
	/// powerup's level marks it shown in memory, and later calls return false. The mark reaches
	/// PlayerPrefs only when HidePopup saves.
	/// </summary>
	public static bool CanShowPowerupTutorial ()
	{
		bool allowed = false;
		switch (Instance.powerupTutorialPhase)
		{
		case PowerupPopup.PowerupPopupPhase.SpeedBoost:
			allowed = PlayerData.current.Level >= PlayerData.current.headStartPowerupLevel;
			break;
		case PowerupPopup.PowerupPopupPhase.ExtraOil:
			allowed = PlayerData.current.Level >= PlayerData.current.oilPowerupLevel;
			break;
		case PowerupPopup.PowerupPopupPhase.Insurance:
			allowed = PlayerData.current.Level >= PlayerData.current.insurancePowerupLevel;
			break;
		}
		if (allowed && !Instance.powerupTutorialShown[(int)Instance.powerupTutorialPhase])
		{
			Instance.powerupTutorialShown[(int)Instance.powerupTutorialPhase] = true;
			return true;
		}
		return false;
	}
	
	public void ShowTutorial (object phase)
	{
		// The number picks both the case below and the prefab in popupPrefabs, so the array must
		// follow TutorialPhase order.
		int phaseInt = System.Convert.ToInt32(phase);

		// Unity's bool conversion is false for an object that was already destroyed, so such a
		// popup is skipped.
		if (null != currentPopup && currentPopup)
		{
			// DestroyImmediate removes the old popup at once, before the replacement is created
			// under the same parent.
			DestroyImmediate(currentPopup.gameObject);
		}
		
		Transform newPopup = null; 
		switch (phaseInt)
		{
		// Menu-screen popups sit at depth -8. The gameplay popups below sit at -15, and their
		// continue button sends a command to the GameCamera object.
		case (int)TutorialPhase.Shop:
			newPopup = (Transform)Instantiate(popupPrefabs[phaseInt]);
			newPopup.parent = GameObject.Find("Menu").transform;
			newPopup.localPosition = new Vector3(0f, 0f, -8f);
			break;
		case (int)TutorialPhase.Generic:
			newPopup = (Transform)Instantiate(popupPrefabs[phaseInt]);
			newPopup.parent = GameObject.Find("Menu").transform;
			newPopup.localPosition = new Vector3(0f, 0f, -8f);
			break;
		case (int)TutorialPhase.Shake:
			newPopup = (Transform)Instantiate(popupPrefabs[phaseInt]);
			newPopup.parent = GameObject.Find("Menu").transform;
			newPopup.localPosition = new Vector3(0f, 0f, -8f);
			break;
		case (int)TutorialPhase.ShopGameplay:
			newPopup = (Transform)Instantiate(popupPrefabs[phaseInt]);
			newPopup.parent = GameObject.Find("Menu").transform;
			newPopup.localPosition = new Vector3(0f, 0f, -15f);
			ButtonController button = newPopup.GetComponent<TutorialPopup>().continueButton;
			button.TargetObject = GameObject.Find("GameCamera");
			button.Command = "HideShopTutorial";
			break;
		case (int)TutorialPhase.Powerup:
			newPopup = (Transform)Instantiate(popupPrefabs[phaseInt]);
			newPopup.parent = GameObject.Find("Menu").transform;
			newPopup.localPosition = new Vector3(0f, 0f, -15f);
			button = newPopup.GetComponent<TutorialPopup>().continueButton;
			button.TargetObject = GameObject.Find("GameCamera");
			button.Command = "HidePowerupTutorial";
			PowerupPopup powerupPopup = newPopup.GetComponent<PowerupPopup>();
			powerupPopup.SetPhase(powerupTutorialPhase);
			// Moves to the next powerup tutorial: SpeedBoost goes to ExtraOil, and both ExtraOil
			// and Insurance go to Insurance, so the sequence stays on the last one.
			powerupTutorialPhase = powerupTutorialPhase == PowerupPopup.PowerupPopupPhase.ExtraOil ? PowerupPopup.PowerupPopupPhase.Insurance : (powerupTutorialPhase == PowerupPopup.PowerupPopupPhase.SpeedBoost ? PowerupPopup.PowerupPopupPhase.ExtraOil : PowerupPopup.PowerupPopupPhase.Insurance);
			break;
		case (int)TutorialPhase.Challenge:
			newPopup = (Transform)Instantiate(popupPrefabs[phaseInt]);
			newPopup.parent = GameObject.Find("Menu").transform;
			newPopup.localPosition = new Vector3(0f, 0f, -15f);
			button = newPopup.GetComponent<TutorialPopup>().continueButton;
			button.TargetObject = GameObject.Find("GameCamera");
			button.Command = "HideChallengeTutorial";
			break;
		case (int)TutorialPhase.DifficultyLevelup:
			newPopup = (Transform)Instantiate(popupPrefabs[phaseInt]);
			newPopup.parent = GameObject.Find("Menu").transform;
			newPopup.localPosition = new Vector3(0f, 0f, -100015f);
			break;
		}
		
		// A phase with no case leaves newPopup null, which clears currentPopup, but the phase is
		// still marked shown.
		currentPopup = newPopup;
		tutorialShown[phaseInt] = true;
	}
	
	public void HideTutorialInGameplay ()
	{
		// Unity's bool test is false once the popup is destroyed, so a repeat call skips Destroy.
		if (currentPopup)
		{
			Destroy(currentPopup.gameObject);
		}
		
		// The game starts even when no popup was open.
		Game.CurrentGame.startGame();
	}
	
	public void HidePopup ()
	{
		if (currentPopup)
		{
			Destroy(currentPopup.gameObject);
			// Saving happens only when a popup was open and dontSaveTutorialState is false.
			// Otherwise the marks stay in memory only.
			if (!dontSaveTutorialState)
			{
				SaveShownTutorials();
			}
		}
	}
	
	private void LoadShownTutorials ()
	{
		// The array is sized by the NumTutorialPhases enum member, and phases with no saved key
		// stay false.
		tutorialShown = new bool[(int)TutorialPhase.NumTutorialPhases];
		powerupTutorialPhase = (PowerupPopup.PowerupPopupPhase)PlayerPrefs.GetInt("tutorial_powerup_phase");

		for (int i = 0; i < tutorialShown.Length; i++)
		{
			if (PlayerPrefs.HasKey("tutorial_shown_"+i))
			{
				tutorialShown[i] = PlayerPrefs.GetInt("tutorial_shown_"+i) > 0 ? true : false;
			}
		}
		
		// One entry per PowerupPopupPhase value. A missing key reads as 0, which means not shown.
		powerupTutorialShown = new bool[3];
		for (int i = 0; i < powerupTutorialShown.Length; i++)
		{
			powerupTutorialShown[i] = PlayerPrefs.GetInt("poweruptutorial_shown_"+i, 0) > 0 ? true : false;
		}
	}
	
	private void SaveShownTutorials ()
	{
		// The next powerup phase is saved with the flags, so the sequence resumes where it
		// stopped.
		PlayerPrefs.SetInt("tutorial_powerup_phase", (int)powerupTutorialPhase);
		
		for (int i = 0; i < tutorialShown.Length; i++)
		{
			
			PlayerPrefs.SetInt("tutorial_shown_"+i, tutorialShown[i] ? 1 : 0);
		}
		
		for (int i = 0; i < powerupTutorialShown.Length; i++)
		{
			PlayerPrefs.SetInt("poweruptutorial_shown_"+i, powerupTutorialShown[i] ? 1 : 0);
		}
	}
}
