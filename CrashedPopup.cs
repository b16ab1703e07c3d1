/*
 * Runs the game-over popup. It counts the score and coins up from zero, fills three goal slots,
 * and after one second pays out completed goals as XP, a coin bonus and fly-in effects, then
 * refills the slots. Clicking play again or menu closes the popup: it credits the coins and sends
 * a pending level-up popup to the right place.
 */
using UnityEngine;

public class CrashedPopup : MonoBehaviour {

    public Transform levelUpPopUpPrefab;
    public Transform goalGoldPrefab;

    public ButtonController playAgainButton;
    public ButtonController menuButton;
    public ButtonController videoButton;

    public tk2dTextMesh scoreText;
    public tk2dTextMesh coinsText;
    public tk2dTextMesh headerText;

    public GoalProgressView[] goalViews;
    Goal[] active;
    Goal[] completed;

    float goalUpdateTimer;
    bool goalsUpdated;
    bool showLevelUpPopup = false;

    int targetCoins;
    int targetScore;

    int currentCoins;
    int currentScore;
    int scoreCounterSpeed;

    public Transform XPBar;
    public Transform XPStarPrefab;

    int[] completedStarCounts;

    void Start(){
		targetScore = (int)Game.CurrentGame.scoreCounter.score;
		targetCoins = Game.CurrentGame.scoreCounter.coins;
        currentCoins = 0;
        currentScore = 0;
        // Sets a step of about a tenth of the score per frame, so the count takes about ten
        // frames. Example: 2345 gives a step of 235. The +1 keeps the step above zero for scores
        // under 10.
        scoreCounterSpeed = targetScore / 10 + 1;
        completedStarCounts = new int[]{0, 0, 0};

        scoreText.text = currentScore.ToString();
        scoreText.Commit();

        coinsText.text = currentCoins.ToString();
        coinsText.Commit();

        

        playAgainButton.TargetObject = GameObject.Find("Game");
        playAgainButton.Command = "playAgain";
        // OnClicked fires before ButtonController sends its command, so close runs and destroys
        // the popup before "playAgain" or "showMenu" reaches Game.
        playAgainButton.OnClicked += close;
        menuButton.TargetObject = GameObject.Find("Game");
        menuButton.Command = "showMenu";
        menuButton.OnClicked += close;
        if (Game.CurrentGame.promoMode)
            Destroy(menuButton.gameObject);
        if (!EveryplayManager.IsEnabled || Game.CurrentGame.promoMode)
        {
            if (videoButton)
                DestroyImmediate(videoButton.gameObject);
        }
        else if (videoButton)
        {
            videoButton.transform.FindChild("back").GetComponent<VideoThumbnail>().Load();
        }

		headerText.text = Game.CurrentGame.gameOverReason == GameOverReason.TimeUp ? "My score" : "My score";
        headerText.Commit();
      
        AdManager.ShowAd();
        goalUpdateTimer = 1f;

        GoalManager.GetGoalStatus(out active, out completed);

        // Each slot shows its active goal if that goal has an index, otherwise its completed goal,
        // otherwise an empty Goal; the arrays need at least three entries.
        for (int i = 0; i < 3; i++)
        {
            if (active[i] != null && active[i].index != -1)
            {
                goalViews[i].SetData(active[i]); 
            }
            else
            {
                if (completed[i] != null && completed[i].index != -1)
                {
                    goalViews[i].SetData(completed[i]);
                }
                else
                {
                    goalViews[i].SetData(new Goal());
                }
            }
        }

    }//end start

    public void UpdateGoalViews()
    {
        GoalManager.GetGoalStatus(out active, out completed);

        for (int i = 0; i < 3; i++)
        {
            if (active[i] != null && active[i].index != -1)
            {
                goalViews[i].SetData(active[i]);
            }
            else
            {
                if (completed[i] != null && completed[i].index != -1)
                {
                    goalViews[i].SetData(completed[i]);
                }
                else
                {
                    goalViews[i].SetData(new Goal());
                }
            }
        }

        // The timer is already at or below zero, so the next Update runs UpdateGoalState again
        // with the freshly fetched arrays.
        goalsUpdated = false;
    }

    /// <summary>
    /// The parameters hide the fields of the same names, so refetching at the end updates only the
    /// locals.
    /// </summary>
    void UpdateGoalState(Goal[] active, Goal[] completed) {
 
        bool anyCompleted = false;

        for (int i = 0; i < completed.Length; i++)
        {
            if (completed[i] != null && completed[i].index > -1)
            {
                // The level-up flag is ORed, so one level gained by any goal is kept.
                showLevelUpPopup |= PlayerData.AddXP(completed[i].xpValue);
                
                anyCompleted = true;
                GoalGoldReward instance = ((Transform)Instantiate(goalGoldPrefab)).GetComponent<GoalGoldReward>();
                instance.transform.position = goalViews[i].transform.position;
                instance.targetPosition = coinsText.transform;
                // The coin reward is xpValue × 100, so a goal worth 3 shows "+300", and the coin
                // counter keeps rolling toward the raised targetCoins.
                instance.text.text = "+" + (completed[i].xpValue * 100).ToString();
                targetCoins += completed[i].xpValue * 100;
                instance.text.Commit();
                
                // Update spends these counts by spawning one XP star per frame for each slot.
                completedStarCounts[i] = completed[i].xpValue;
            }
        }

        if (anyCompleted)
        {
            GoalManager.SetActiveGoals();
            GoalManager.GetGoalStatus(out active, out completed);

            for (int i = 0; i < 3; i++)
            {
                if (active[i] != null && active[i].index != -1)
                {
                    goalViews[i].SetData(active[i]);
                }
                else
                {
                    if (completed[i] != null && completed[i].index != -1)
                    {
                        goalViews[i].SetData(completed[i]);
                    }
                    else
                    {
                        goalViews[i].SetData(new Goal());
                    }
                }
            }

        }

        
    }//end UpdateGoalState

    void Update(){
        goalUpdateTimer -= Menu.DeltaTime;

        if (goalUpdateTimer <= 0 && !goalsUpdated)
        {
            goalsUpdated = true;
            UpdateGoalState(active, completed);
        }

        for (int i = 0; i < 3; i++)
        {
            if (completedStarCounts[i] > 0)
            {
                completedStarCounts[i]--;

                XPStar instance = ((Transform)Instantiate(XPStarPrefab)).GetComponent<XPStar>();
                instance.transform.position = goalViews[i].transform.position;
                instance.targetPosition = XPBar;
            }
        }

        // Coins advance 10 per frame, so 275 coins take 28 frames.
        currentCoins = (int)Mathf.MoveTowards(currentCoins, targetCoins, 10);
        coinsText.text = currentCoins.ToString();
        coinsText.Commit();

        currentScore = Mathf.CeilToInt(Mathf.Ceil(Mathf.MoveTowards(currentScore, targetScore, scoreCounterSpeed)));
        scoreText.text = currentScore.ToString();
        scoreText.Commit();

    }//end Update

    void close(ButtonController sender)
    {
        // In promo mode the level is reloaded and no rewards or coins are applied.
        if (Game.CurrentGame.promoMode)
        {
            Application.LoadLevel(Application.loadedLevel);
            return;
        }
        // Makes sure goals are paid out even when the player closes before the one-second delay
        // ends.
        if (!goalsUpdated)
            UpdateGoalState(active, completed);


		AdManager.HideAd();
		// targetCoins already includes the goal bonuses added in UpdateGoalState.
		PlayerData.AddSC(targetCoins);

        if (sender == playAgainButton)
        { 
            // After play again, the level-up popup is created at once next to this popup; after
            // menu, it is handed to Menu through static fields.
            if (showLevelUpPopup)
            {
                Transform levelPopup = (Transform)Instantiate(levelUpPopUpPrefab);
                levelPopup.parent = transform.parent;
                levelPopup.localPosition = new Vector3(0, 0, -35);
            }
        }
        else if (sender == menuButton)
        { 
            if (showLevelUpPopup)
            {
                Menu.LevelUpPopupParent = transform.parent;
                Menu.levelUpPopUpPrefab = levelUpPopUpPrefab;
                Menu.ShowLevelUpPopup = true;
                
            }
        }

        Destroy(gameObject);
    }

    void showVideo()
    {
        EveryplayManager.ShowLastRec();
    }
}//end class
