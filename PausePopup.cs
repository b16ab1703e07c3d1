/*
 * Pause screen that routes its exit, continue and retry buttons to the Game object and shows the
 * score, coins and three goal slots. On exit or retry, it credits XP for completed goals and
 * arranges a level-up popup when one is earned.
 */
using UnityEngine;

public class PausePopup : MonoBehaviour {
	public ButtonController exitButton;
	public ButtonController continueButton;
	public ButtonController retryButton;
	public tk2dTextMesh textContent;
	public tk2dTextMesh coinText;
	
	// Use this for initialization
	void Start () {   
		GameObject game = GameObject.Find("Game");
		exitButton.TargetObject = game;
		continueButton.TargetObject = game;
		retryButton.TargetObject = game;
		
		exitButton.Command = "showMenu";
		continueButton.Command = "pauseGame";
		retryButton.Command = "playAgain";
		
		exitButton.OnClicked += OnExit;
		retryButton.OnClicked += OnExit;		
		
		textContent.text = Game.CurrentGame.scoreCounter.score.ToString("0");
		textContent.Commit();
		coinText.text = Game.CurrentGame.scoreCounter.coins.ToString();
		coinText.Commit();
		
		GoalManager.GetGoalStatus(out active, out completed);		
		
		// Each of the three slots shows the active goal first, then a completed one, and an empty
		// Goal when neither has a real index.
		for (int i=0; i<3; ++i) {
			if (active[i] != null && active[i].index != -1) {
				goalViews[i].SetData(active[i]);
			}
			else if (completed[i] != null && completed[i].index != -1) {
				goalViews[i].SetData(completed[i]);
			}
			else {
				goalViews[i].SetData(new Goal());
			}
		}		
		if (Game.CurrentGame.promoMode) {
			Object.Destroy(retryButton.gameObject);
			Object.Destroy(exitButton.gameObject);
		}
	}
	Goal[] active, completed;
	/// <summary>
	/// Kept across calls, so once a level-up is earned it stays set for the life of this popup.
	/// </summary>
	private bool showLevelUpPopup;
	void OnExit(ButtonController sender) {
		bool changed = false;
		// AddXP results are ORed together, so any single true result requests the popup. The slots
		// are refreshed only if at least one goal was credited.
		for (int i=0; i<completed.Length; ++i) {			
			if (completed[i] != null && completed[i].index > -1) {				
				showLevelUpPopup |= PlayerData.AddXP(completed[i].xpValue);
				changed = true;
			}	
		}		
		if (changed) {
			GoalManager.SetActiveGoals();
			// Refetch goals
			GoalManager.GetGoalStatus(out active, out completed);					
			for (int i=0; i<3; ++i) {
				if (active[i] != null && active[i].index != -1) {
					goalViews[i].SetData(active[i]);
				}
				else if (completed[i] != null && completed[i].index != -1) {
					goalViews[i].SetData(completed[i]);
				}
				else {
					goalViews[i].SetData(new Goal());
				}
			}		
		}
		if (showLevelUpPopup) {
			// Exiting hands the prefab and parent to Menu so the popup is spawned later; retrying
			// spawns it now, at z -35 under this popup's parent.
			if (sender == exitButton) {
				Menu.ShowLevelUpPopup = true;
				Menu.levelUpPopUpPrefab = levelupPopupPrefab;
				Menu.LevelUpPopupParent = transform.parent;
			}
			else {
				Transform go = (Transform)Instantiate(levelupPopupPrefab);
				go.parent = transform.parent;
				go.localPosition = new Vector3(0,0,-35); 
			}
		}
	}
	
	public GoalProgressView[] goalViews;
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public Transform levelupPopupPrefab;
}
