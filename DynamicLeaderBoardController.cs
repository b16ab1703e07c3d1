using UnityEngine;
using System.Collections.Generic;

public class DynamicLeaderBoardController : MonoBehaviour 
{
	public static bool IsChallenge { get; set; }
	public static LBListItem ChallengedItem { get; set; }
	
	public bool enable = true;
	
	public tk2dTextMesh scoreCounterText;
	public Vector3 scoreCounterChallengePassedOffset = new Vector3(0, 12, 0);
	Vector3 scoreCounterTextOriginalPosition;
	
	public int currentScore;
	int currentTargetScoreValue;
	public int currentRank;
	
	bool runActive;
	
    public HudController hudController;
	ScoreCounter scoreCounter;
	
    LinkedList<LBListItem> passableItems;
    LBListItem currentTargetScore;

    public Transform listItemPrefab;

    // Use this for initialization
    void Start()
    {
        if(enable)
			passableItems = new LinkedList<LBListItem>();
		
		scoreCounterTextOriginalPosition = scoreCounterText.transform.localPosition;
    }
	
	// Called before each run.
    bool LoadLBListItems()
    {
		// Clear out the old passables ...               
        passableItems.Clear();

        // Get the entries.                
        LBListItem[] items = Leaderboard.instance.GetComponentsInChildren<LBListItem>();

		// Load the entries ...
        for(int i = 0; i < items.Length; i ++)
        {
            if(items[i].scoreText)
            {
                int score_value = int.Parse(items[i].scoreText.text);
				Debug.Log("Score value at " + i + ": " + score_value);
                if(score_value > Leaderboard.instance.localScore)
                {
                    Debug.Log("Adding item to passable contender list, as their score is higher than mine: " + Leaderboard.instance.localScore + " , " + score_value);
                    passableItems.AddLast(items[i]);
                }
            }
        }

        // NOTE: 1 Because our local entry is listed as well ...
        return items.Length > 1;
    }
	
	public void StartRun()
	{
		if(!runActive)
		{
			scoreCounterText.transform.localPosition = scoreCounterTextOriginalPosition;
			
			if(!IsChallenge)
			{
				runActive = LoadLBListItems();
				
				// Destroy the old target scores ...
		        if(currentTargetScore)
		            Destroy(currentTargetScore.gameObject);
		
		        currentTargetScore = null;
			}
			else
			{
				runActive = true;
				
				// Load the challenge as the target score.
				passableItems.Clear();
				passableItems.AddLast(ChallengedItem);

				// Destroy the old target scores ...
		        if(currentTargetScore)
		            Destroy(currentTargetScore.gameObject);
		
		        currentTargetScore = null;
			}
		}
	}

    void Update()
    {
		if(!enable)
		{
			return;
		}
		
		// Make sure we are linked to the score counter.
		if(null == scoreCounter)
		{
			scoreCounter = hudController.scoreCounter;
		}
		else
		{
			// Load up the score value.
			currentScore = (int)scoreCounter.score;
		}
		
		// Destroy the current target ...
        if(Game.CurrentGame.gameState == GameState.Crashed || Game.CurrentGame.gameState == GameState.Starting)
        {
            if(currentTargetScore)
                Destroy(currentTargetScore.gameObject);

            currentTargetScore = null;
			
			// Reset run.
			Reset();
        }
		else if(Game.CurrentGame.gameState == GameState.Playing)
		{
			// Start the run.
			if(!runActive)
				StartRun();
			
			// Add the best target?
	        if(null == currentTargetScore)
	        {
		        if(passableItems.Count > 0)
		        {
		            // Add the next contender...
		            Transform newTargetScore = Object.Instantiate(listItemPrefab) as Transform;
		            newTargetScore.parent = transform;
		            newTargetScore.localPosition = new Vector3(20, 30, -30);
				
					LBListItem otherItem = passableItems.Last.Value;
					passableItems.RemoveLast();
					
					// Update the current contendor ...
		            currentTargetScore = newTargetScore.GetComponent<LBListItem>();
		            currentTargetScore.scoreText.text = otherItem.scoreText.text;
		            currentTargetScore.scoreText.Commit();
					currentTargetScore.SetPlayer(otherItem.player);
		            currentTargetScore.image = otherItem.image;
		            currentTargetScore.atlas = otherItem.atlas;
					
					
				    currentTargetScoreValue = int.Parse(otherItem.scoreText.text);
		        }
	        }
	        // Update the current target ...
	        else if(!IsChallenge)
	        {
				// Are we done then awesome ...
		        if(currentScore > currentTargetScoreValue)
		        {
		            // If we have any left in the pipe just update the target ...
		            if(passableItems.Count > 0)
					{
						currentTargetScore.GetComponent<DynamicLeaderBoardItem>().Pass();
            	        currentTargetScore = null;
					}
					else
					{
						currentTargetScore.GetComponent<DynamicLeaderBoardItem>().Pass_Challenge();
		           		scoreCounterText.transform.localPosition = Vector3.Lerp(scoreCounterText.transform.localPosition, scoreCounterTextOriginalPosition +  scoreCounterChallengePassedOffset, 0.125f);
					}
		        }
	        }
			else
			{
				// Are we done then awesome.
		        if(currentScore > currentTargetScoreValue)
		        {
					currentTargetScore.GetComponent<DynamicLeaderBoardItem>().Pass_Challenge();
		           	
					scoreCounterText.transform.localPosition = Vector3.Lerp(scoreCounterText.transform.localPosition, scoreCounterTextOriginalPosition + scoreCounterChallengePassedOffset, 0.125f);
		        }
			}
		}
    }
	
	public void Reset()
	{
		if(runActive)
		{
			scoreCounter = null;
			
			// Reset runtimes ...
            currentScore = 0;
            currentTargetScoreValue = 0;
			currentTargetScore = null;
			
			// Reset challenge...
			IsChallenge = false;
		}
		
		runActive = false;
	}
}
