/*
 * Keeps run score, coins and a pending stunt bonus. During play, when includeDistanceToScore is
 * set, score grows by new forward progress of the hip, measured as half its X position. The stunt
 * bonus drains into score over several frames to animate the HUD counter, while outside play it is
 * added at once.
 */
using UnityEngine;


public class ScoreCounter : MonoBehaviour {	
	
	private float deltaDistance;
	
	public Limb PlayerCharacterHip;
	public HudController hudController;
	

	public float score;
	public int coins;
	public float stuntBonus;
	
	public int coinValue = 100;
	
	public Level level;
	
	public Game gameController;
	
	public bool includeDistanceToScore;
	
	void Start () {
		coins = 0;
		score = 0.0f;
	}
	
	void Update () {
		hudController.scoreCounterScaleSpring.restLength = hudController.scoreCaptionScale;
		
		
		if (null == level) {
			level = GameObject.FindGameObjectWithTag("Level").GetComponent<Level>();
			PlayerCharacterHip = GameObject.Find ("Hip").GetComponent<Limb>();
		}
		
		if (gameController.gameState == GameState.Playing) {
			if(!PlayerCharacterHip) { return; }
			
			var distanceThisFrame = PlayerCharacterHip.transform.position.x * 0.5f;
			// deltaDistance holds the furthest progress, so ground lost and then regained is not
			// counted again.
			if( distanceThisFrame > deltaDistance ) {
				if(includeDistanceToScore) {
					score += distanceThisFrame - deltaDistance; 
					hudController.scoreChanged = true;
				}
				
				deltaDistance = distanceThisFrame;
			}
			
			if(stuntBonus > 1.0f) {
				hudController.scoreChanged = true;
				hudController.scoreCounterCaption.color = hudController.scoreAddedColor;
				
				// Lerp toward 0 by 0.125 keeps 87.5%, and that amount is moved: a bonus of 1000
				// moves 875, then 109, 14 and 1, leaving 1, which the branch below adds whole.
				int remove = (int) Mathf.Floor(Mathf.Lerp(stuntBonus, 0.0f, 0.125f));
				stuntBonus -= remove;
				score += remove;
				
				if(remove > 1) {
					
					hudController.scoreCounterScaleSpring.restLength = hudController.scoreCaptionHighlightScale * 4.0f;
				}
				else {
					hudController.scoreCounterScaleSpring.restLength = hudController.scoreCaptionScale;
				}
			}
			else if(stuntBonus > 0.0f) {
				hudController.scoreChanged = true;
				score += stuntBonus;
				stuntBonus = 0.0f;
			}
		}
		else {
			score += stuntBonus;
			stuntBonus = 0.0f;
		}

	}

	
	public void CollectCoin() {
		hudController.coinsChanged = true;
		coins++;
	}
	
	public void AddStuntBonus(float bonus) {
		if(gameController.gameState == GameState.Playing) {
			stuntBonus += bonus;
		}
	}
}
