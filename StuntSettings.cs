/*
 * Runs the stunt combo system as a scene-wide singleton assigned in Start. Flips, perfect landings
 * and wheelies add to comboScore and comboMultiplier, refresh the combo and coin-suck timers, and
 * show pooled captions. Update counts the combo timer down only while the kart is not flying and
 * banks the combo through ScoreCurrent when it runs out; FailCurrent discards it instead. Update
 * also stacks captions, applies speed-boost force and toggles coin sucking on the kart. It resets
 * the combo state while the game is starting or the driver is unconscious.
 */
using UnityEngine;
using System.Collections.Generic;

public class StuntSettings : MonoBehaviour {
	/// <summary>
	/// Assigned in Start; the static helpers dereference it, and only Reset checks it for null.
	/// </summary>
	public static StuntSettings Instance;
	
	public bool disableTrickFeedback=true;
	
	public ParticleSystem trickFeedback;
	public Vector3 trickFeedbackOffset=new Vector3(0.0f, 0.0f, 0.0f);
	
	public AudioClip[] perfectLandingSounds;
	public AudioClip[] succesfulTrickSounds;
	public AudioSource audioSource;
	
	/// <summary>
	/// Restarts the combo countdown at endComboThreshold and redraws the combo caption in the idle
	/// color; does nothing while combos are disallowed.
	/// </summary>
	public void StuntDone() {
		if(!allowCombos) {
			return;
		}
		
		endComboTimer = endComboThreshold;

		ComboCounter.instance.scoreCaption.color = ComboCounter.instance.idleColor;
		ComboCounter.instance.textColor = ComboCounter.instance.idleColor;
		ComboCounter.instance.scoreCaption.text = comboScore.ToString("0");
		
		Game.CurrentGame.CurrentKart.driver.ShowStuntCompletedFace();
		
		if(trickFeedback && !disableTrickFeedback) {
			trickFeedback.Play(true);
		}
	}

	/// <summary>
	/// Seconds left before the combo is scored; set to -1 after scoring or failing, which stops the
	/// countdown because Update only runs it at 0 or above.
	/// </summary>
	private float endComboTimer;
	public float comboScore;
	
	private bool allowCombos;
	
	public float endComboThreshold = 4.0f;
	
	public Transform speedBoostPrefab;
	
	/// <summary>
	/// Set to 0 in Start. Each flip or perfect landing adds 1, and every full second of wheelie
	/// adds 1. Values below 1 still display as 1 through VisualMultiplierValue.
	/// </summary>
	public float comboMultiplier=1.0f;

	public int perfectLandingValue=200;
	public int wheelieValue = 100;
	public int frontFlipValue = 500;
	public int backFlipValue = 500;
	public float flipThreshold=300.0f;
	
    public float stuntCoinSuckRadius=10.0f;

    public float stuntCoinSuckTime = 2.0f;
	
	public float coinSuckRadiusIncreasePerComboLevel = 1.0f;

	private float coinSuckTimer;
	
	public float perfectLandingThreshold=0.033f;
	
	public float airTimeRequiredForPerfectLanding=2.0f;
	
	public float wheelieStartThreshold = 0.33f;
	
	
	
	public float speedBoostTime=2.0f;
	public Vector3 speedBoostForce=new Vector3(1000.0f, 10.0f, 0.0f);
	private float speedBoostTimer;
	
	public Transform stuntCompletedPrefab;
	
	public float stuntFeedbackBaseHeight = 20.0f;

		
	public string currentStuntName;
	
	public tk2dCameraAnchor upperCenterAnchor;
	
	private List<StuntCompletedFeedback> stuntFeedbacks;
	
	public string backFlipName="BACK FLIP";
	public string frontFlipName="FRONT FLIP";
	public string perfectLandingName="PERFECT LANDING";
	public string wheelieName="WHEELIE";
	
	StuntCompletedFeedback currentWheelieFeedback;
	
	private StuntCompletedFeedback currentFlipFeedback;
	
	public AudioClip stuntFailedSound;
	public AudioClip stuntCompletedSound;
	
	private bool flipDone;
	void playTrickSound() {
		if(!PlayerData.current.SfxEnabled) { return; }
		
		if(succesfulTrickSounds.Length > 0) {
			var idx = Random.Range(0, succesfulTrickSounds.Length);
			
			audioSource.PlayOneShot(succesfulTrickSounds[idx]);
		}
	}
	void playLandingSound() {
		if(!PlayerData.current.SfxEnabled) { return; }
		
		if(perfectLandingSounds.Length > 0) {
			var idx = Random.Range(0, perfectLandingSounds.Length);
			
			audioSource.PlayOneShot(perfectLandingSounds[idx]);
		}
	}
	
	/// <summary>
	/// Grows linearly with the combo: base 10, step 1 and multiplier 3 give 13.
	/// </summary>
	public float CoinSuckRadius {
		get {
			return stuntCoinSuckRadius + (coinSuckRadiusIncreasePerComboLevel * comboMultiplier);
		}
	}
	
	void Start() {
		Instance = this;
		
		comboMultiplier = 0.0f;
		endComboTimer = 0.0f;
		comboScore = 0.0f;
		isWheeling = false;
		
		stuntFeedbacks = new List<StuntCompletedFeedback>();

	}
	
	
	/// <summary>
	/// Reuses a caption from StuntCompletedFeedback.GetNext when one is returned; otherwise it
	/// instantiates the prefab under the upper-center anchor, 60 units up. Every result joins
	/// stuntFeedbacks, which Update positions and prunes.
	/// </summary>
	StuntCompletedFeedback stuntCompletedFeedback(string stuntName) {
		
		StuntCompletedFeedback feedBack = StuntCompletedFeedback.GetNext();
		
		
		
		if(null == feedBack) {
			Transform stuntFeedback = (Transform)Instantiate(stuntCompletedPrefab);
			
			stuntFeedback.parent = upperCenterAnchor.transform;
			
			stuntFeedback.localPosition = new Vector3(0.0f, 60.0f, 0.0f);
			
			feedBack = stuntFeedback.GetComponent<StuntCompletedFeedback>();
		}
		
		feedBack.nameCaption.text = stuntName;
		feedBack.nameCaption.Commit();
		stuntFeedbacks.Add(feedBack);
		
		return feedBack;
	}
	
	void createWheelieFeedback() {
		if(!currentWheelieFeedback) {
			currentWheelieFeedback = stuntCompletedFeedback(wheelieName);
			
			currentWheelieFeedback.isActive = true;
			currentWheelieFeedback.keepOnScreen = true;
		}
		else {
			currentWheelieFeedback.isActive = true;
			currentWheelieFeedback.keepOnScreen = true;
		}
	}
	
	public bool visualizeWheelGroundedState = true;
	
	public static void FlipInProgress() {
		Instance.createFlipFeedback();
	}
	
	/// <summary>
	/// Lets the flip caption leave the screen after 0.33 s.
	/// </summary>
	public static void FlipNotInProgress() {
		if(Instance.currentFlipFeedback) {
			Instance.currentFlipFeedback.keepOnScreen = false;
			Instance.currentFlipFeedback.lifeTimer = 0.33f;
		}
	}
	
	
	void createFlipFeedback() {
	}
	
	
	/// <summary>
	/// Ignored while combos are off, during the respawn freeze or outside play. Sets flipDone so
	/// that a following PerfectLanding counts.
	/// </summary>
	public void FrontFlip() {
		if(!allowCombos || Game.CurrentGame.stuntRespawFreezeTimer > 0.0f) { return; }

		if(Game.CurrentGame.gameState != GameState.Playing) { return; }
		
		
			comboScore += frontFlipValue;
			StuntDone();
			comboMultiplier += 1.0f;
		
			coinSuckTimer = stuntCoinSuckTime;
			
		stuntCompletedFeedback(frontFlipName);
		

		TimePowerup.FlipDone();
		playTrickSound();
		 
		
		
		
		flipDone = true;
		
		GoalManager.UpdateFlipsInCurrentAirTime();
		GoalManager.FrontFlipDone();
		
	}
	
	/// <summary>
	/// Works like FrontFlip, but has no game-state check.
	/// </summary>
	public void BackFlip() {
		if(!allowCombos || Game.CurrentGame.stuntRespawFreezeTimer > 0.0f) { return; }
		
		comboScore += backFlipValue;
		StuntDone();
		comboMultiplier += 1.0f;
		
		coinSuckTimer = stuntCoinSuckTime;
		
		
			stuntCompletedFeedback(backFlipName);
		TimePowerup.FlipDone();
		playTrickSound();
		
		
		
		flipDone = true;
		
		GoalManager.UpdateFlipsInCurrentAirTime();
		GoalManager.BackFlipDone();
	}
	
	private bool isWheeling;
	
	private float wheelieTime;
	
	private float wheelieComboLastTime;
	private float wheelieComboCounter;
	
	private float wheelieEndTimer;
	
	/// <summary>
	/// Receives the frame's wheelie duration. Below wheelieStartThreshold it only accumulates time.
	/// Past it, the multiplier is lifted to at least 1, a caption shows tiers at 2, 3, 5 and 8
	/// seconds, and comboScore gains wheelieValue per second. Zeroing wheelieEndTimer keeps Update
	/// from ending the wheelie.
	/// </summary>
	public void Wheelie(float dt) {
		if(!allowCombos) { return; }

		wheelieTime += dt;
		
		coinSuckTimer = stuntCoinSuckTime;

		
		if(wheelieTime < wheelieStartThreshold) {
			wheelieComboLastTime = wheelieTime;
			
			return;
		}
		
		if(!isWheeling) {
			isWheeling = true;
			wheelieComboLastTime = wheelieTime;

			if(comboMultiplier < 1.0f) {
				comboMultiplier = 1.0f;
			}
		}

		createWheelieFeedback();
		currentWheelieFeedback.keepOnScreen = true;
		
		currentWheelieFeedback.nameCaption.text = "WHEELIE";
		
		if(wheelieTime > 2.0f) {
			currentWheelieFeedback.nameCaption.text = "SUPER WHEELIE";
		}
		if(wheelieTime > 3.0f) {
			currentWheelieFeedback.nameCaption.text = "CRAZY WHEELIE";
		}
		if(wheelieTime > 5.0f) {
			currentWheelieFeedback.nameCaption.text = "MEGA WHEELIE";
		}
		if(wheelieTime > 8.0f) {
			currentWheelieFeedback.nameCaption.text = "EPIC WHEELIE";
		}
		
		
		isWheeling = true;
		
		endComboTimer = endComboThreshold;
		wheelieEndTimer = 0.0f;
		
		float s = dt;
		s = Mathf.Abs(s);
		
		wheelieComboCounter += s;
		
		// Example: at dt 0.02, after about 50 frames the counter reaches 1.0, the multiplier gains
		// 1 and the counter restarts, dropping any overshoot.
		if(wheelieComboCounter >= 1.0f) {
			wheelieComboCounter = 0.0f;
			comboMultiplier += 1.0f;	
		}
		

		
		coinSuckTimer = stuntCoinSuckTime;
		
		wheelieComboLastTime += dt;
		comboScore += wheelieValue * s;
		
		GoalManager.Wheelie(s * Game.CurrentGame.CurrentKart.rigidbody.velocity.magnitude);
	}
	
	/// <summary>
	/// Releases the caption with 0.33 s left and restarts the combo countdown through StuntDone.
	/// The caption reference is cleared even when not wheeling, so the next wheelie gets a fresh
	/// caption.
	/// </summary>
	public void EndWheelie() {
		if(isWheeling) {
			isWheeling = false;
			
			wheelieComboCounter = 0.0f;
			
			StuntDone();
			
			wheelieTime = 0.0f;
			
			if(null != currentWheelieFeedback) {
				currentWheelieFeedback.keepOnScreen = false;
				currentWheelieFeedback.lifeTimer = 0.33f;
			}
		}
		
		currentWheelieFeedback = null;
	}
	
	private float hugeFlashingTextTimer;
	public float hugeFlashingTextDelay = 15.0f;
	public float hugeFlashingTextScaleMultiplier=0.05f;
	public tk2dTextMesh hugeFlashingText;
	
	public float flashSpeed = 10.0f;
	float flashTimer = 0.0f;
	
	public Color flashingTextMainColor=Color.white;
	public Color flashingTextFlashColor=Color.red;
	
	/// <summary>
	/// Counts only after a flip in the current air time, shown by flipDone. The spawned boost
	/// object rides on the kart and is destroyed after speedBoostTime, while Update pushes the kart
	/// with speedBoostForce for the same time.
	/// </summary>
	public void PerfectLanding() {
		if(!allowCombos || Game.CurrentGame.stuntRespawFreezeTimer > 0.0f || !flipDone) { return; }

		comboScore += perfectLandingValue;
		comboMultiplier += 1.0f;
		
		coinSuckTimer = stuntCoinSuckTime;

		
		Transform speedBoost = (Transform)Instantiate(speedBoostPrefab, Game.CurrentGame.CurrentKart.transform.position, Quaternion.identity);
		speedBoost.parent = Game.CurrentGame.CurrentKart.transform;
		speedBoost.localPosition = Vector3.zero;
		
		Destroy(speedBoost.gameObject, speedBoostTime);
		speedBoostTimer = speedBoostTime;
		
		
		
		endComboTimer = endComboThreshold;
		
		
			stuntCompletedFeedback(perfectLandingName);
		playLandingSound();
		

		
		flipDone = false;
		
		GoalManager.UpdatePerfectLandingsInCurrentRun();
		
	}
	
	public void EndCombo() {
		flipDone = false;
		StuntDone();
		endComboTimer = 0;
	}
	
	/// <summary>
	/// Banks the combo. The completion sound plays only with a positive multiplier, a score over
	/// 10, active play and sound effects on. The goals record the visual multiplier and the score
	/// times it (1200 at multiplier 3 gives 3600). ComboCounter.ScoreCombo is called before the
	/// values are cleared.
	/// </summary>
	public void ScoreCurrent() {
		flipDone = false;
		
		if(comboMultiplier > 0.0f) {
			if(comboScore > 10.0f) {
				if(null != stuntCompletedSound) {
					if(null != Game.CurrentGame) {
						if(Game.CurrentGame.gameState == GameState.Playing) {
							if(PlayerData.current.SfxEnabled) {
								audioSource.PlayOneShot(stuntCompletedSound);
							}
						}
					}
				}
			}
		}
		
		if(comboScore > 0) {
			GoalManager.UpdateBiggestComboMultiplier(VisualMultiplierValue);
			GoalManager.UpdateBiggestComboScore((int)(comboScore * VisualMultiplierValue));
		}
		
		ComboCounter.instance.ScoreCombo();
		comboMultiplier = 0.0f;
		
		comboScore = 0.0f;
		
		endComboTimer = -1.0f;
	}
	
	/// <summary>
	/// Drops the combo without recording goals; the fail sound plays only if a combo was active.
	/// ComboCounter.FailCombo is called after the values are cleared.
	/// </summary>
	public void FailCurrent() {
		flipDone = false;
		
		if(comboMultiplier > 0.0f) {
			if(null != stuntFailedSound) {
				if(null != Game.CurrentGame) {
					if(Game.CurrentGame.gameState == GameState.Playing) {
						if(PlayerData.current.SfxEnabled) {
							audioSource.PlayOneShot(stuntFailedSound);
						}
					}
				}
			}
		}
		
		
		
		comboMultiplier = 0.0f;
		
		comboScore = 0.0f;
		
		endComboTimer = -1.0f;
		
		
		ComboCounter.instance.FailCombo();
	}
	
	
    /// <summary>
    /// Multiplier shown to the player: never below 1, with any fraction dropped, so 0 gives 1 and
    /// 2.5 gives 2.
    /// </summary>
    public int VisualMultiplierValue { get { return (int)Mathf.Max(1.0f, comboMultiplier); } }
	
	void Update() {
		trickFeedback.transform.position = Game.CurrentGame.CurrentKart.transform.position + trickFeedbackOffset;
		
		
		updateHugeFlashingText();
		
		transform.position = Camera.main.transform.position;
		
		// While the game is starting, state resets and every active caption expires at once.
		if(Game.CurrentGame.gameState == GameState.Starting) {
			Reset();
			
			for(int i=stuntFeedbacks.Count-1;i>-1;i--) {
				if(stuntFeedbacks[i].isActive && (bool)stuntFeedbacks[i]) {
					stuntFeedbacks[i].keepOnScreen = false;
					stuntFeedbacks[i].lifeTimer = 0.0f;
				}
			}
		}
		
		
		// Each Wheelie call zeroes wheelieEndTimer and it grows here, so a wheelie ends once no
		// Wheelie call has arrived for longer than wheelieStartThreshold.
		if(isWheeling) {
			if(wheelieEndTimer > wheelieStartThreshold) {
				EndWheelie();
			}
		}
		wheelieEndTimer += Time.deltaTime;
		
		
		// Walks backward so that RemoveAt leaves the unvisited lower indices valid. Inactive or
		// empty captions are dropped; the rest stack 6 units apart, the newest nearest
		// -stuntFeedbackBaseHeight. With 3 entries, index 0 gets -base+18 and index 2 gets
		// -base+6.
		for(int i=stuntFeedbacks.Count-1;i>-1;i--) {
				if(!stuntFeedbacks[i].isActive || stuntFeedbacks[i].nameCaption.text.Length == 0) {
					stuntFeedbacks[i].keepOnScreen = false;
					stuntFeedbacks[i].lifeTimer = 0.0f;

					stuntFeedbacks.RemoveAt(i);
				}
				else {
				
					
					stuntFeedbacks[i].screenTargetPosition.y = -stuntFeedbackBaseHeight + ((stuntFeedbacks.Count - i) * 6);
					
				}
				
				
			}
		
		// An unconscious driver disables combos and clears their state every frame; otherwise
		// combos are enabled only during play.
		if(!Game.CurrentGame.CurrentKart.driver.isConscious) {
			allowCombos = false;
			
			Reset();
		}
		else {
			
			
			RevivalPowerup.ComboScore = (int)(comboScore * VisualMultiplierValue);
			if(Game.CurrentGame.gameState == GameState.Playing) {
				allowCombos = true;
			}
			else {
				allowCombos = false;
			}
			
			

			
			if(speedBoostTimer > 0.0f) {
				speedBoostTimer -= Time.deltaTime;
				Game.CurrentGame.CurrentKart.rigidbody.AddForce(speedBoostForce* Time.deltaTime);
			}
			
			if(coinSuckTimer > 0.0f) {
				coinSuckTimer -= Time.deltaTime;
			}
			
			Game.CurrentGame.CurrentKart.suckCoins = coinSuckTimer > 0.0f;
			
			// The countdown pauses while the kart is flying, so airborne combos stay alive; when
			// it reaches zero the combo is scored.
			if(endComboTimer >= 0.0f && allowCombos) {
				if(!Game.CurrentGame.CurrentKart.IsFlying) {
					endComboTimer -= Time.deltaTime;
				}
				
				if(endComboTimer <= 0.0f) {
					ScoreCurrent();

					
				}
			}
		}
		
		if(comboMultiplier > 0.0f) {
			
		}
		else {
			// With no combo active, the air-flip count is cleared every frame.
			GoalManager.SetCurrentAirFlipsToZero();
			
		}
	}
	
	


	public static bool IsActive { get { return Instance.comboMultiplier > 0.0f; } }
	
	/// <summary>
	/// When no combo runs during play, after hugeFlashingTextDelay seconds the text pulses ±0.01
	/// around hugeFlashingTextScaleMultiplier. Its color follows the sign of a sine driven at
	/// flashSpeed. Otherwise the text is hidden at zero scale and both timers restart.
	/// </summary>
	private void updateHugeFlashingText() {
		if(comboMultiplier <= 0.0f && Game.CurrentGame.gameState == GameState.Playing) {
			flashTimer += Time.deltaTime * flashSpeed;
			hugeFlashingTextTimer += Time.deltaTime;
			
			if(hugeFlashingTextTimer > hugeFlashingTextDelay) {
					var flash = Mathf.Sin(flashTimer);
					
					hugeFlashingText.scale = Vector3.Lerp(hugeFlashingText.scale,
					                                      Vector3.one*(hugeFlashingTextScaleMultiplier + (flash * 0.01f)), 0.125f);
					
					hugeFlashingText.color = flash >= 0.0f ? flashingTextMainColor : flashingTextFlashColor;
			}
		}
		else {
			hugeFlashingTextTimer = 0.0f;
			hugeFlashingText.scale = Vector3.zero;
			
			flashTimer = 0.0f;
		}
		
		
		
		hugeFlashingText.Commit();
	}
	
	/// <summary>
	/// Clears combo score, multiplier, coin suck, speed boost and combo permission, switches off
	/// the kart's coin sucking and lets any flip caption expire.
	/// </summary>
	public static void Reset() {
		if(!Instance) { return; }
		
		Instance.comboScore = 0.0f;
		Instance.comboMultiplier = 0.0f;
		
		Instance.coinSuckTimer= 0.0f;
		Instance.allowCombos = false;

		Instance.speedBoostTimer = 0.0f;
		
		if(null != Game.CurrentGame && null != Game.CurrentGame.CurrentKart) {
			Game.CurrentGame.CurrentKart.suckCoins = false;
		}
		
		FlipNotInProgress();
	}
}
