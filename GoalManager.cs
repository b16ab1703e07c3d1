/*
 * Tracks the player's progress toward three goal slots and swaps in new goals as old ones finish.
 * Gameplay code reports stunts and distances through the static stat methods, which change
 * counters on the single GoalManager instance. Each frame, Update asks every active Goal to
 * compare its counter with requiredCount. A finished goal moves into completedGoals at the same
 * slot and is queued for a popup. SetActiveGoals, reached through ResetForRun, refills the
 * finished slots with randomly chosen goals and writes everything to PlayerPrefs, and LoadData
 * restores it from there on Start. One-off goals, such as connecting an account or buying an item,
 * are completed by their own static handlers instead.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using AppInfo;

/// <summary>
/// One goal entry, set up in the inspector through requiredCount and xpValue. LoadData fills in
/// goalType and index from the array the entry sits in.
/// </summary>
[Serializable]
public class Goal
{
    /// <summary>
    /// True from Activate until the goal completes. TestIfCompleted does nothing while it is false,
    /// and GoalProgressView shows the done icon when it is false.
    /// </summary>
    internal bool IsActive;
		
	internal GoalType goalType;

    [SerializeField]
    public int requiredCount;

    [SerializeField]
    public int xpValue;

    internal string visibleName = "None";
    internal string iconImageName = "Icon_EXP";

    /// <summary>
    /// Position inside the tier array of this goal's type, assigned by LoadData. SetActiveGoals
    /// does not replace a completed goal whose index is still -1.
    /// </summary>
    internal int index = -1;

    public void Activate(GoalManager mgr)
    {
        Activate(mgr, false);
    }
    /// <summary>
    /// Builds the display name by putting requiredCount in place of every '@' in the type's
    /// template. For example, requiredCount 5 with 'Do @ backflips' gives 'Do 5 backflips'. Both
    /// lookups use the integer value of goalType.
    /// </summary>
    public void Activate(GoalManager mgr, bool isInProgress)
    {
        visibleName = mgr.goalNames[(int)goalType].Replace("@", requiredCount.ToString());
        iconImageName = mgr.iconNames[(int)goalType];

        // A fresh goal zeroes its cumulative counter, so progress counts from activation. A goal
        // restored from saved data keeps the loaded counter. Per-run and one-off types are not
        // touched here.
        if (!isInProgress)
        {
            switch (goalType)
            {
                case GoalType.BackFlipCount:
                    mgr.backFlipsDone = 0;
                    break;
                case GoalType.FrontFlipCount:
                    mgr.frontFlipsDone = 0;
                    break;
                case GoalType.WheelieDistance:
                    mgr.wheelieDistance = 0;
                    break;
                case GoalType.RunDistance:
                    mgr.runDistance = 0;
                    break;
                case GoalType.BiggestComboMultiplier:
                    mgr.biggestComboMultiplier = 0;
                    break;
                case GoalType.BiggestComboScore:
                    mgr.biggestComboScore = 0;
                    break;
            }
        }

        IsActive = true;
    }

    /// <summary>
    /// Compares the manager's counter for this type with requiredCount and deactivates the goal
    /// when the counter reaches it. It returns true only on that call. One-off types (replay, Game
    /// Center, Facebook, purchase) have no case here and never complete through this method.
    /// </summary>
    public bool TestIfCompleted(GoalManager mgr)
    {
        if (IsActive)
        {
            switch (goalType)
            {
                case GoalType.BackFlipCount:
                    if (mgr.backFlipsDone >= requiredCount)
                    {
                        CompleteGoal();
                        return true;
                    }
                    break;
                case GoalType.FrontFlipCount:
                    if (mgr.frontFlipsDone >= requiredCount)
                    {
                        CompleteGoal();
                        return true;
                    }
                    break;
                case GoalType.RunDistance:
                    if (mgr.runDistance >= requiredCount)
                    {
                        CompleteGoal();
                        return true;
                    }
                    break;
                // Distances are floats, so 49.9 against a requiredCount of 50 is not yet done.
                case GoalType.WheelieDistance:
                    if (mgr.wheelieDistance >= requiredCount)
                    {
                        CompleteGoal();
                        return true;
                    }
                    break;
                case GoalType.BiggestComboMultiplier:
                    if (mgr.biggestComboMultiplier >= requiredCount)
                    {
                        CompleteGoal();
                        return true;
                    }
                    break;
                case GoalType.BiggestComboScore:
                    if (mgr.biggestComboScore >= requiredCount)
                    {
                        CompleteGoal();
                        return true;
                    }
                    break;
                case GoalType.FlipsInCurrentAir:
                    if (mgr.flipsInCurrentAirtime >= requiredCount)
                    {
                        CompleteGoal();
                        return true;
                    }
                    break;
                case GoalType.PerfectLandingsInCurrentRun:
                    if (mgr.perfectLandingsInCurrentRun >= requiredCount)
                    {
                        CompleteGoal();
                        return true;
                    }
                    break;
            }
        }

        return false;
    }
		
    /// <summary>
    /// Only clears IsActive. Moving the goal into completedGoals and paying any reward is left to
    /// the caller.
    /// </summary>
    public void CompleteGoal()
    {
        if (!IsActive)
        {
            return;
        }

        IsActive = false;
    }
}
public class GoalManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start. Every static method below reads it, so none of them may run before this
    /// component has started.
    /// </summary>
    private static GoalManager Instance;
    /// <summary>
    /// Name templates indexed by the integer value of GoalType, so their order must follow that
    /// enum. Goal.Activate replaces '@' with the required count.
    /// </summary>
    public string[] goalNames = 
	{
		"Do @ backflips",
		"DO @ frontflips",
		"Wheelie for @ M",
		"Run for @ M",
		"Score a combo multiplier of @",
		"Score a combo of @ points",
		"Do @ flips in one jump",
		"Do @ perfect landings in one run",
		"Watch replay in everyplay",
		"Connect to Game Center",
		"Conneect to Facebook",
		"Purchase item in shop"
	};
    /// <summary>
    /// Icon sprite names, in the same order as goalNames.
    /// </summary>
    public string[] iconNames =
    {
        "Icon_REVERSE_FLIP",
        "Icon_FLIP",
        "Icon_WHEELIE",
        "Icon_RUN",
        "Icon_MULTIPLIER",
        "Icon_SCORE",
        "Icon_FLIP",
        "Icon_PERFECT_LANDING",
        "Icon_SHAREVIDEO",
        "Icon_GAMECENTER",
        "Icon_FACEBOOK",
        "Icon_SC_SMALL"
    };
    public Transform GoalCompletedPopupPrefab;

    /// <summary>
    /// When set, LoadData skips PlayerPrefs and starts from entry 0 of the first three goal types.
    /// </summary>
    public bool ignoreSavedData = false;

    /// <summary>
    /// Cumulative counters kept across runs and saved by SaveData. A freshly activated goal zeroes
    /// the counter for its own type.
    /// </summary>
    internal int backFlipsDone;
    internal int frontFlipsDone;
    internal float wheelieDistance;
    internal float runDistance;
    internal int biggestComboMultiplier;
    internal int biggestComboScore;
    /// <summary>
    /// Per-run counters. They are zeroed on load and by ResetForRun, and SaveData never writes
    /// them.
    /// </summary>
    internal int flipsInCurrentAirtime;
    internal int perfectLandingsInCurrentRun;
    internal bool connectedToFaceBook, connectedToGameCenter;
    internal bool itemPurchased;
    internal bool replayWatched;

    /// <summary>
    /// Three slots. A slot stays null from the moment its goal finishes in Update until the next
    /// SetActiveGoals.
    /// </summary>
    public Goal[] activeGoals;
    /// <summary>
    /// Uses the same slot layout as activeGoals and holds goals finished since the last
    /// SetActiveGoals or CheckForCompletedGoals.
    /// </summary>
    public Goal[] completedGoals;

    /// <summary>
    /// Tier lists, one per goal type, in the order they are offered. Each list needs at least one
    /// entry, because entry 0 serves as both the default and the fallback.
    /// </summary>
    public Goal[] backFlips;
    public Goal[] frontFlips;
    public Goal[] wheelies;
    public Goal[] runDistances;
    public Goal[] comboMultiplier;
    public Goal[] comboScore;
    public Goal[] flipsPerAirTime;
    public Goal[] perfectLandingsPerRun;
    public Goal[] watchReplayInEveryplay;
    public Goal[] connectToGameCenter;
    public Goal[] connectToFaceBook;
    public Goal[] purchaseItemInShop;

    /// <summary>
    /// For each goal type, how many goals of that type have been completed. RandomizeNextGoal uses
    /// this count as the tier to offer next.
    /// </summary>
    int[] currentGoalStates;

    /// <summary>
    /// Maps each goal type to its tier array. It must hold all twelve types, because the loops
    /// below cast 0 to 11 to GoalType.
    /// </summary>
    Dictionary<GoalType, Goal[]> runTimeGoals;

    /// <summary>
    /// Called at run start. It clears the per-run counters, including the biggest combo values, so
    /// those goals need one run's best. It then refills finished slots and saves.
    /// </summary>
    public static void ResetForRun()
    {
            Instance.flipsInCurrentAirtime = 0;
            Instance.perfectLandingsInCurrentRun = 0;
            Instance.biggestComboMultiplier = 0;
            Instance.biggestComboScore = 0;

            SetActiveGoals();
    }

    /// <summary>
    /// Registers the tier arrays and stamps each entry with its type and position, then restores
    /// the three slots and the counters. The registration must come first, because both the
    /// stamping loop and the slot lookups read runTimeGoals.
    /// </summary>
    void LoadData()
    {
        runTimeGoals = new Dictionary<GoalType, Goal[]>();
        runTimeGoals.Add(GoalType.BackFlipCount, backFlips);
        runTimeGoals.Add(GoalType.FrontFlipCount, frontFlips);
        runTimeGoals.Add(GoalType.WheelieDistance, wheelies);
        runTimeGoals.Add(GoalType.RunDistance, runDistances);
        runTimeGoals.Add(GoalType.BiggestComboMultiplier, comboMultiplier);
        runTimeGoals.Add(GoalType.BiggestComboScore, comboScore);
        runTimeGoals.Add(GoalType.FlipsInCurrentAir, flipsPerAirTime);
        runTimeGoals.Add(GoalType.PerfectLandingsInCurrentRun, perfectLandingsPerRun);
        runTimeGoals.Add(GoalType.WatchReplayInEveryplay, watchReplayInEveryplay);
        runTimeGoals.Add(GoalType.ConnectToGameCenter, connectToGameCenter);
        runTimeGoals.Add(GoalType.ConnectToFaceBook, connectToFaceBook);
        runTimeGoals.Add(GoalType.PurchaseItem, purchaseItemInShop);

        for (int i = 0; i < 12; i++)
        {
            GoalType gt = (GoalType)i;
            int index = 0;
            foreach (Goal g in runTimeGoals[gt])
            {
                g.goalType = gt;
                g.index = index;
                index++;
            }
        }
        currentGoalStates = new int[12];

        // Default slot i takes entry 0 of the type whose value is i.
        if (ignoreSavedData)
        {
            activeGoals = new Goal[3];
            for (int i = 0; i < 3; i++)
            {
                activeGoals[i] = runTimeGoals[(GoalType)i][0];
                activeGoals[i].Activate(this);
            }
        }
        else
        {
            activeGoals = new Goal[3];
            for (int i = 0; i < 3; i++)
            {
                // Each slot is stored under three keys: its type under the tier key, its tier
                // index under the plain key, and its requiredCount under the _value key.
                if (PlayerPrefs.HasKey("goals_current_active_" + i))
                {
                    int tier = PlayerPrefs.GetInt("goals_current_active_tier_" + i);
                    int index = PlayerPrefs.GetInt("goals_current_active_" + i);
                    int value = PlayerPrefs.GetInt("goals_current_active_" + i + "_value");
                    Debug.Log("Loading goal data from slot " + i + ": " + tier + ", " + index + ", " + value);
                    if (index > -1)
                    {
                        activeGoals[i] = runTimeGoals[(GoalType)tier][index];
                        // The saved requiredCount overrides the inspector value, and
                        // Activate(this, true) keeps the loaded counters.
                        activeGoals[i].requiredCount = value;
                        activeGoals[i].Activate(this, true);
                        continue;
                    }
                    else
                    {
                        activeGoals[i] = runTimeGoals[(GoalType)i][0];
						activeGoals[i].Activate(this, false);
					}
				}
				else
				{
					activeGoals[i] = runTimeGoals[(GoalType)i][0];
					activeGoals[i].Activate(this, false);
				}
				
			}
			
			// PlayerPrefs returns 0 for keys never written, so a first launch starts every counter
			// at zero and every flag false.
			backFlipsDone = PlayerPrefs.GetInt("goals_backFlipsDone");
			frontFlipsDone = PlayerPrefs.GetInt("goals_frontFlipsDone");
			wheelieDistance = PlayerPrefs.GetFloat("goals_wheelieDistance");
			runDistance = PlayerPrefs.GetFloat("goals_runDistance");
			biggestComboMultiplier = PlayerPrefs.GetInt("goals_biggestComboMultiplier");
			biggestComboScore = PlayerPrefs.GetInt("goals_biggestComboScore");
			replayWatched = PlayerPrefs.GetInt("goals_replayWatched") > 0 ? true : false;
			connectedToGameCenter = PlayerPrefs.GetInt("goals_connectedToGameCenter") > 0 ? true : false;
			connectedToFaceBook = PlayerPrefs.GetInt("goals_connectedToFaceBook") > 0 ? true : false;
			itemPurchased = PlayerPrefs.GetInt("goals_itemPurchased") > 0 ? true : false;

            // In the Windows editor, Game Center and the replay count as done, so
            // RandomizeNextGoal never offers them there.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                connectedToGameCenter = true;
                replayWatched = true;
            }

            flipsInCurrentAirtime = 0;
            perfectLandingsInCurrentRun = 0;
            for (int i = 0; i < currentGoalStates.Length; i++)
            {
                currentGoalStates[i] = PlayerPrefs.GetInt("goals_current_goal_states_" + i);
            }
            
        }
    }
    /// <summary>
    /// Writes the counters, the flags as 0 or 1, the three slots and the per-type completion counts
    /// under the keys LoadData reads.
    /// </summary>
    public void SaveData()
    {
        PlayerPrefs.SetInt("goals_backFlipsDone", backFlipsDone);
        PlayerPrefs.SetInt("goals_frontFlipsDone", frontFlipsDone);
        PlayerPrefs.SetFloat("goals_wheelieDistance", wheelieDistance);
        PlayerPrefs.SetFloat("goals_runDistance", runDistance);
        PlayerPrefs.SetInt("goals_biggestComboMultiplier", biggestComboMultiplier);
        PlayerPrefs.SetInt("goals_biggestComboScore", biggestComboScore);
        PlayerPrefs.SetInt("goals_replayWatched", replayWatched ? 1 : 0);
        PlayerPrefs.SetInt("goals_connectedToGameCenter", connectedToGameCenter ? 1 : 0);
        PlayerPrefs.SetInt("goals_connectedToFaceBook", connectedToFaceBook ? 1 : 0);
        PlayerPrefs.SetInt("goals_itemPurchased", itemPurchased ? 1 : 0);

        for (int i = 0; i < 3; i++)
        {
            if (activeGoals[i] != null)
            {
                Debug.Log("Saving goal data to slot: " + i + ": " + activeGoals[i].goalType + ", index: " + activeGoals[i].index + ", value:" + activeGoals[i].requiredCount);
                PlayerPrefs.SetInt("goals_current_active_tier_" + i, (int)activeGoals[i].goalType);
                Debug.Log("tier sved");
                PlayerPrefs.SetInt("goals_current_active_" + i, activeGoals[i].index);
                Debug.Log("active saved");
                PlayerPrefs.SetInt("goals_current_active_" + i + "_value", activeGoals[i].requiredCount);
                Debug.Log("Value saved");

            }
            else
            {
                // For an empty slot only the index key is written. The -1 makes LoadData fall back
                // to the default goal for that slot.
                PlayerPrefs.SetInt("goals_current_active_" + i, -1);
            }
        }
        for (int i = 0; i < currentGoalStates.Length; i++)
        {
            PlayerPrefs.SetInt("goals_current_goal_states_" + i, currentGoalStates[i]);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Instance must be set before LoadData and before any static call. The popup queue and
        // completedGoals start empty.
        Instance = this;

        LoadData();

        completedGoals = new Goal[3];

        goalPopupQueue = new Queue<Goal>();
		
		// A Facebook login completes the Facebook goal through OnConnectedToFacebook.
		FacebookManager.OnLoginSuccess += OnConnectedToFacebook;
    }

    /// <summary>
    /// Goals waiting for their completion popup, shown one at a time.
    /// </summary>
    Queue<Goal> goalPopupQueue;
    GoalCompletedPopup currentCompletedPopup;

    // Update is called once per frame
    void Update()
    {
        // In promo mode, goals neither show popups nor progress.
        if (Game.CurrentGame.promoMode) {
            return;
        }
		
        if (goalPopupQueue.Count > 0)
        {
            // The next popup is taken once none is showing. A free pooled popup is reused, and the
            // prefab is instantiated only when none is free.
            if (currentCompletedPopup == null || !currentCompletedPopup.IsVisible)
            {
                GoalCompletedPopup goalCompleted = GoalCompletedPopup.TryGetFree();
                if (null == goalCompleted)
                {
                    goalCompleted = ((Transform)Instantiate(GoalCompletedPopupPrefab)).GetComponent<GoalCompletedPopup>();
                }

                goalCompleted.SetData(goalPopupQueue.Dequeue());
                currentCompletedPopup = goalCompleted;
            }
        }

        // Goals are only checked during play, so counter changes made outside a run are evaluated
        // in the next run.
        if (Game.CurrentGame.gameState != GameState.Playing)
        {
            return;
        }

        for (int i = 0; i < activeGoals.Length; i++)
        {
            if (activeGoals[i] != null)
            {
                // A finished goal raises its type's completion count, which moves the next goal of
                // that type up one tier. It is then queued for a popup and moved to completedGoals
                // at the same slot, and SetActiveGoals refills the emptied slot later.
                if (activeGoals[i].TestIfCompleted(this))
                {
                    currentGoalStates[(int)activeGoals[i].goalType]++;
                    goalPopupQueue.Enqueue(activeGoals[i]);
                    completedGoals[i] = activeGoals[i];
                    activeGoals[i] = null;
                    // goal completed;
                    
                }
            }
        }
    }
    #region STATIC HELPERS
    /// <summary>
    /// Replaces each goal in completedGoals whose index is not -1 with a goal from
    /// RandomizeNextGoal in the same slot. It then empties completedGoals and saves.
    /// </summary>
    public static void SetActiveGoals()
    {
        if (Instance.completedGoals == null)
        {
            Instance.completedGoals = new Goal[3];
        }
        // In the Windows editor, the first active replay goal is marked completed so it gets
        // swapped out.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            for (int i = 0; i < 3; i++)
            {
                if (Instance.activeGoals[i] != null && Instance.activeGoals[i].goalType == GoalType.WatchReplayInEveryplay)
                {
                    Instance.completedGoals[i] = Instance.activeGoals[i];
                    break;
                }
            }
        }
        for (int i = 0; i < Instance.completedGoals.Length; i++)
        {
            if (Instance.completedGoals[i] != null && Instance.completedGoals[i].index != -1)
            {
                // RandomizeNextGoal only checks activeGoals for duplicates. A slot emptied by
                // Update does not block its old type, but a slot that is still filled does.
                Goal nextGoal = RandomizeNextGoal();
                // Activate zeroes the cumulative counter of the new goal's type, so progress made
                // before the swap does not count.
                nextGoal.Activate(Instance);
                nextGoal.IsActive = true;
                Instance.activeGoals[i] = nextGoal;
            }
        }
        Instance.completedGoals = new Goal[3];
        Instance.SaveData();
    }
    /// <summary>
    /// Hands the finished goals to the caller and clears them. A later SetActiveGoals then no
    /// longer sees those slots as finished.
    /// </summary>
    public static void CheckForCompletedGoals(out Goal[] goals)
    {
        goals = new Goal[3];
        for (int i = 0; i < 3; i++)
        {
            goals[i] = Instance.completedGoals[i];
            Instance.completedGoals[i] = null;
        }
    }
    /// <summary>
    /// Returns the live arrays, not copies. SetActiveGoals later replaces completedGoals with a new
    /// array, so a kept reference stops showing new completions.
    /// </summary>
    public static void GetGoalStatus(out Goal[] active, out Goal[] completed)
    {
        active = Instance.activeGoals;
        completed = Instance.completedGoals;
    }
    /// <summary>
    /// Draws a type from all twelve values. An already achieved one-off type, and in the editor
    /// Game Center or the replay, is redrawn from the first eight values, and that redraw is not
    /// checked against the one-off rules again. The whole draw repeats while the type already
    /// occupies an active slot.
    /// </summary>
    public static Goal RandomizeNextGoal()
    {
        GoalType gt = GoalType.BackFlipCount;
        bool run = true;
        while (run)
        {
            run = false;

            gt = (GoalType)UnityEngine.Random.Range(0, 12);

            switch (gt)
            {
                case GoalType.PurchaseItem:
                    if (Instance.itemPurchased == true)
                    {
                        gt = (GoalType)UnityEngine.Random.Range(0, 8);
                    }
                    break;
                case GoalType.ConnectToFaceBook:
                    if (Instance.connectedToFaceBook == true)
                    {
                        gt = (GoalType)UnityEngine.Random.Range(0, 8);
                    }
                    break;
                case GoalType.ConnectToGameCenter:
                    if (Instance.connectedToGameCenter == true || Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        gt = (GoalType)UnityEngine.Random.Range(0, 8);
                    }
                    break;
                case GoalType.WatchReplayInEveryplay:
                    if (Instance.replayWatched == true || Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        gt = (GoalType)UnityEngine.Random.Range(0, 8);
                    }
                    break;
            }

            for (int i = 0; i < Instance.activeGoals.Length; i++)
            {
                if (Instance.activeGoals[i] != null && Instance.activeGoals[i].goalType == gt)
                {
                    run = true;
                    break;
                }
            }
        }

        // The tier offered is the type's completion count, capped at the last entry. With three
        // tiers and five completions, Clamp(5, 0, 2) gives entry 2, so the last tier repeats.
        int typeIndex = Instance.currentGoalStates[(int)gt];

        typeIndex = Mathf.Clamp(typeIndex, 0, Instance.runTimeGoals[gt].Length - 1);

        return Instance.runTimeGoals[gt][typeIndex];
    }
    /// <summary>
    /// Ignored in the Windows editor and when Everyplay is disabled. Only the first call while
    /// replayWatched is false does anything.
    /// </summary>
    public static void OnEveryplayReplayWatched()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            return;
        }
        if (EveryplayManager.disabled)
        {
            return;
        }
        if (Instance.replayWatched == false)
        {
            Instance.replayWatched = true;
            for (int i = 0; i < Instance.activeGoals.Length; i++)
            {
                // Only the first slot holding this type is completed. If no slot holds it, no slot
                // changes, but the reward below is still given.
                if (Instance.activeGoals[i] != null && Instance.activeGoals[i].goalType == GoalType.WatchReplayInEveryplay)
                {
                    Instance.activeGoals[i].CompleteGoal();
                    Instance.completedGoals[i] = Instance.activeGoals[i];
                    break;
                }
            }

            // The popup and the XP come from entry 0 of the replay tier, whichever entry was in
            // the slot.
            Goal nextGoal = Instance.runTimeGoals[GoalType.WatchReplayInEveryplay][0];
            nextGoal.goalType = GoalType.WatchReplayInEveryplay;
            nextGoal.Activate(Instance);
            Instance.goalPopupQueue.Enqueue(nextGoal);
            // ResetForRun zeroes the per-run counters, refills the completed slot and saves. The
            // second SetActiveGoals finds completedGoals empty and only saves again.
            ResetForRun();
            SetActiveGoals();

            // Expects the crashed popup to exist under this exact clone name, and refreshes its
            // goal list to show the new slot.
            GameObject.Find("CrashedPopup(Clone)").GetComponent<CrashedPopup>().UpdateGoalViews();

            // A true result from AddXP is treated as a level-up and opens the level-up popup.
            if (PlayerData.AddXP(nextGoal.xpValue))
            {
                Instance.ShowLevelUpPopup();
            }
        }
    }
    /// <summary>
    /// Same flow as the replay handler but without the platform checks. The completed slot waits in
    /// completedGoals until the next SetActiveGoals.
    /// </summary>
    public static void OnShopItemPurchased()
    {
        if (Instance.itemPurchased == false)
        {
            Instance.itemPurchased = true;
            for (int i = 0; i < Instance.activeGoals.Length; i++)
            {
                if (Instance.activeGoals[i] != null && Instance.activeGoals[i].goalType == GoalType.PurchaseItem)
                {
                    Instance.activeGoals[i].CompleteGoal();
                    Instance.completedGoals[i] = Instance.activeGoals[i];
                    break;
                }
            }

            Goal nextGoal = Instance.runTimeGoals[GoalType.PurchaseItem][0];
            nextGoal.goalType = GoalType.PurchaseItem;
            nextGoal.Activate(Instance);
            Instance.goalPopupQueue.Enqueue(nextGoal);

            if (PlayerData.AddXP(nextGoal.xpValue))
            {
                Instance.ShowLevelUpPopup();
            }
        }
    }
    /// <summary>
    /// Like the shop handler, but ignored in the Windows editor, where Game Center already counts
    /// as connected.
    /// </summary>
    public static void OnConnectedToGameCenter()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            return;
        }
        if (Instance.connectedToGameCenter == false)
        {
            Instance.connectedToGameCenter = true;
            for (int i = 0; i < Instance.activeGoals.Length; i++)
            {
                if (Instance.activeGoals[i] != null && Instance.activeGoals[i].goalType == GoalType.ConnectToGameCenter)
                {
                    Instance.activeGoals[i].CompleteGoal();
                    Instance.completedGoals[i] = Instance.activeGoals[i];
                    break;
                }
            }

            Goal nextGoal = Instance.runTimeGoals[GoalType.ConnectToGameCenter][0];
            nextGoal.goalType = GoalType.ConnectToGameCenter;
            nextGoal.Activate(Instance);
            Instance.goalPopupQueue.Enqueue(nextGoal);

            if (PlayerData.AddXP(nextGoal.xpValue))
            {
                Instance.ShowLevelUpPopup();
            }
        }
    }
    /// <summary>
    /// Subscribed to Facebook login success in Start, and follows the same flow as the shop
    /// handler.
    /// </summary>
    public static void OnConnectedToFacebook()
    {
        if (Instance.connectedToFaceBook == false)
        {
            Instance.connectedToFaceBook = true;
            for (int i = 0; i < Instance.activeGoals.Length; i++)
            {
                if (Instance.activeGoals[i] != null && Instance.activeGoals[i].goalType == GoalType.ConnectToFaceBook)
                {
                    Instance.activeGoals[i].CompleteGoal();
                    Instance.completedGoals[i] = Instance.activeGoals[i];
                    break;
                }
            }

            Goal nextGoal = Instance.runTimeGoals[GoalType.ConnectToFaceBook][0];
            nextGoal.goalType = GoalType.ConnectToFaceBook;
            nextGoal.Activate(Instance);
            Instance.goalPopupQueue.Enqueue(nextGoal);

            if (PlayerData.AddXP(nextGoal.xpValue))
            {
                Instance.ShowLevelUpPopup();
            }
        }
    }

    #endregion

    // levelup popup
    
	private void ShowLevelUpPopup()
	{
		// Passes the prefab, and the 'Middle Center' object as parent, to Menu before asking it to
		// show the popup. That object must exist.
		Menu.levelUpPopUpPrefab = levelupPopupPrefab;
        Menu.LevelUpPopupParent = GameObject.Find("Middle Center").transform;
        Menu.InvokeLevelUpPopup();
	}
	
	public Transform levelupPopupPrefab;
	
	
	
	#region Static stat updates

	/// <summary>
	/// Static entry points for gameplay code. They all write to Instance, and Update checks the
	/// results against goals.
	/// </summary>
	public static void BackFlipDone()
	{
        UnityEngine.Debug.Log("Backflip added to goal data");
		Instance.backFlipsDone++;
	}
    public static void FrontFlipDone()
	{
		Instance.frontFlipsDone++;
	}
    public static void Wheelie(float delta)
	{
		// Deltas are scaled by 0.1, so a delta of 25 adds 2.5 toward a distance goal's
		// requiredCount.
		Instance.wheelieDistance += delta * 0.1f;
	}
    public static void UpdateRunDistance(float delta)
	{
		Instance.runDistance += delta * 0.1f;
	}
    public static void UpdateBiggestComboMultiplier(int mul)
	{
		// Keeps the largest value since the last reset, so a lower combo never lowers it.
		Instance.biggestComboMultiplier = Mathf.Max(mul, Instance.biggestComboMultiplier);
	}
    public static void UpdateBiggestComboScore(int score)
	{
		Instance.biggestComboScore = Mathf.Max(score, Instance.biggestComboScore);
	}
    public static void SetCurrentAirFlipsToZero()
	{
		// FlipsInCurrentAir goals compare against this count, so after this call it covers only
		// later flips.
		Instance.flipsInCurrentAirtime = 0;
	}
    public static void UpdateFlipsInCurrentAirTime()
	{
		Instance.flipsInCurrentAirtime++;
	}
    public static void SetPerfectLandingsForCurrentRunToZero()
	{
		Instance.perfectLandingsInCurrentRun = 0;
	}
    public static void UpdatePerfectLandingsInCurrentRun()
	{
		Instance.perfectLandingsInCurrentRun++;
	}
	#endregion
}
