/*
 * Runs one play session of a kart game as a single scene controller reached through the static
 * CurrentGame. resetGame clears the scene and builds a start dam, level, kart, driver ragdoll,
 * hat, accessory and score counter, leaving time frozen. startGame turns the player's selected
 * powerups into a queue and switches to Playing. Update then drives the state machine: it advances
 * the run timer, respawns the kart after a knockout or a stall, ends the run when time runs out,
 * and activates queued powerups. OnRagdollKnockout, Lean and TailFlap are the entry points from
 * physics and input; RevivePlayer rebuilds the kart in the middle of a run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Starting covers setup and menus, Playing advances timers, Paused is toggled by Escape, and
/// Crashed is set once the end-of-run delay has passed.
/// </summary>
public enum GameState
{
	Starting,
	Playing,
	Paused,
	Crashed
}

/// <summary>
/// TimeUp is set when the run timer expires with the driver upright. Crash is set in the Crashed
/// state only once the powerup queue is empty and no reason has been recorded yet.
/// </summary>
public enum GameOverReason
{
	None,
	Crash,
	TimeUp
}

public class Game : MonoBehaviour {
	/// <summary>
	/// Lean calls this, so the control hint disappears at the first lean; once the object has been
	/// destroyed, further calls do nothing.
	/// </summary>
	public void destroyControlTutorial()
	{
		if (controlTutorial)
		{
			Destroy(controlTutorial.gameObject);
		}
	}
	
	/// <summary>
	/// TailFlap calls this, so the jump hint disappears at the first jump.
	/// </summary>
	public void destroyJumpTutorial()
	{
		if (jumpTutorial)
		{
			Destroy(jumpTutorial.gameObject);
		}
	}
	
	/// <summary>
	/// Promo mode skips the powerup menu, the tutorial and the hearts check in startGame.
	/// </summary>
	public bool promoMode = false;	

	
	/// <summary>
	/// Each hint is created only if it is not already present, and it is placed at a local offset
	/// from its HUD corner anchor.
	/// </summary>
	private void createTutorials()
	{
		if (!jumpTutorial)
		{
			jumpTutorial = (Transform)Instantiate(jumpTutorialPrefab);
			jumpTutorial.parent = lowerRightAnchor;
			jumpTutorial.localPosition = new Vector3(-18,50,-5);
		}
		
		if (!controlTutorial)
		{
			controlTutorial = (Transform)Instantiate(controlTutorialPrefab);
			controlTutorial.parent = lowerLeftAnchor;
			controlTutorial.localPosition = new Vector3(12,48,-5);
		}
	}
	
	/// <summary>
	/// showPowerupSelector reads this flag once and then clears it, so it skips the menu for a
	/// single call.
	/// </summary>
	public static bool DontShowPowerupMenu { get; set; }
	public static Game CurrentGame { get; private set; }
	/// <summary>
	/// Update copies this flag into Time.timeScale every frame, so setting it is what actually
	/// freezes or resumes physics.
	/// </summary>
	public static bool Paused { get; set; }

	public GameState gameState = GameState.Starting;
	public float respawnHeight = 5;
	public LevelBiome levelBiome;
	/// <summary>
	/// runTime is the run length in seconds; runTimer counts up from zero, but only while the state
	/// is Playing.
	/// </summary>
	public float runTime;
	public float runTimer { get; set; }
	public GameOverReason gameOverReason = GameOverReason.None;
	public bool enableDebugPowerups = true;
	public KartModel kartModel;
	public DriverType driverType;
	public WheelModel frontWheelType;
	public WheelModel rearWheelType;
	public HatType hatType = HatType.None;
	public AccessoryType accessoryType = AccessoryType.None;
	public Transform startDamPrefab;
	public Level level;
	public ScoreCounter scoreCounter;
	/// <summary>
	/// The fraction of horizontal speed lost on respawn; 0.33 keeps 67% of the speed.
	/// </summary>
	public float crashSpeedPenalty = 0.33f;
	public float respawnDelay = 1;
	/// <summary>
	/// Seconds the driver must stay unconscious after time is up before the state becomes Crashed.
	/// </summary>
	public float showPopupAfterCrashThreshold = 3;
	public bool disableTutorials = true;
	public bool disableRespawnParticles = true;
	
	private Transform startDam;
	public Transform controlTutorialPrefab;
	public Transform jumpTutorialPrefab;
	private Transform controlTutorial;
	private Transform jumpTutorial;
	
	public Transform lowerLeftAnchor;
	public Transform lowerRightAnchor;
	public Transform reviveEffectPrefab;
	private ParticleSystem reviveEffect;
	
	private Transform kart;
	private Transform kartBody;
	private Ragdoll ragDoll;
	private HatController hat;
	private Transform accessory;
	
	/// <summary>
	/// Filled by startGame with index 0 for a time powerup, 1 for a head start and 2 for a revival.
	/// </summary>
	public bool [] UsedPowerUps;
	public PhysicMaterial frictionMaterial;
	public Transform speedEffectPrefab;
	
	private HingeJoint hipJoint;
	public PowerupBase currentPowerup;
	public List<PowerupBase> powerUps;
	
	/// <summary>
	/// Sized to the number of PowerupType values, although only slots 0 to 2 are read; a slot index
	/// matches powerupPrefabs and PlayerData.current.powerups. startGame clears each flag as it
	/// consumes the powerup.
	/// </summary>
	public static bool[] playerSelectedPowerupsForCurrentRun;
	
	public SfxPlayer PlayerSounds;	
		
	public Transform powerupSelectorPrefab;
	/// <summary>
	/// Makes resetGame do nothing until startGame, showMenu or SwitchKart clears it.
	/// </summary>
	private bool isReset = false;
	/// <summary>
	/// Makes the first Update call resetGame exactly once.
	/// </summary>
	private bool firstRun_isReset = false;
	
	private static int hsID;
	private static TouchScreenKeyboard highScoreKeyBoard;
	private Transform ragdollHip;
	private bool loadItemsFlag = false;
	
	public Transform pausePopupPrefab;
	private Transform currentPauseMenu;
	private Transform currentPowerupSelector;
	
	/// <summary>
	/// Update measures frame time with the wall clock from this stamp. The first frame's difference
	/// is huge, but the state is still Starting then, so neither timer uses it.
	/// </summary>
	private DateTime lastTimeStamp;
	
	/// <summary>
	/// checkForRespawnNeeded forces a respawn when the kart's x velocity falls below this value.
	/// </summary>
	public float respawnSpeedThreshold = 0;
	private float respawnTimer;
	public float respawnSpeedBoostTime = 3;
	public Vector3 respawnBoostForce = new Vector3(100, 0, 0);
	private float respawnBoostTimer;
	/// <summary>
	/// A grace period restarted by each CreateKart; stall detection stays off until the timer
	/// reaches zero.
	/// </summary>
	public float stuntAndRespawnFreezeTime = 1;
	public float stuntRespawFreezeTimer { get; set; }
	private float showEndPopupTimer = 0;
	
	/// <summary>
	/// A lean lock: only the held direction is accepted, and Update clears it after any frame with
	/// no Lean call.
	/// </summary>
	private int currentLeanDir = 0;
	private bool isLeanCalled = false;
	
	
	/// <summary>
	/// Makes the hat and accessory detach only once per kart; CreateKart resets it.
	/// </summary>
	private bool ragdollIsKnockedOut = false;
	/// <summary>
	/// Set by a knockout or a stall; Update then counts respawnTimer down and rebuilds the kart.
	/// </summary>
	private bool ragdollReviveRequired = false;
	
	/// <summary>
	/// Static because RevivePlayer is static; the new kart copies this object's z rotation.
	/// </summary>
	private static Transform lastKnockoutObject;
	
	/// <summary>
	/// Each prefab array is indexed by its enum value cast to int, so the array order must match
	/// the enum order.
	/// </summary>
	public Transform[] levelPrefabs;
	public Transform[] kartPrefabs;
	public Transform[] wheelPrefabs;
	public Transform[] driverPrefabs;
	public Transform[] powerupPrefabs;
	public Transform[] hatPrefabs;
	public Transform[] accessoryPrefabs;
	public Transform scoreCounterPrefab;
	
	public KartController CurrentKart { get; private set; }
	public static bool HasSpeedboost { get; set; }
	public static bool HasInsurance {get ; set; }
	public static bool HasTimeBoost { get; set; }

	// Use this for initialization
	void Awake () 
	{
		// Awake runs before any Start, so other components can reach CurrentGame during their own
		// Start. Setting Paused keeps time frozen from the first Update.
		CurrentGame = this;
		Paused = true;
		useGUILayout = false;
	}

	void Start()
	{	
		// The revive effect is created once here and reused by RevivePlayer.
		reviveEffect = ((Transform)Instantiate(reviveEffectPrefab)).GetComponent<ParticleSystem>();
		CurrentGame = this;
		playerSelectedPowerupsForCurrentRun = new bool[Enum.GetNames(typeof(PowerupType)).Length];
		// Equipped items are read on the first Update, before the first resetGame, so CreateKart
		// builds the equipped kart.
		loadItemsFlag = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// manual pause
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			pauseGame();
		}
		
		// Wall-clock delta rather than Time.deltaTime. Because the stamp is refreshed every frame,
		// time spent paused is never added to runTimer afterwards.
		TimeSpan timeDifference = DateTime.Now - lastTimeStamp;
		lastTimeStamp = DateTime.Now;
		
		if (!isLeanCalled)
		{
			currentLeanDir = 0;
		}
		
		isLeanCalled = false;
		
		if (loadItemsFlag)
		{
			loadItemsFlag = false;
			
			// EquippedItems is indexed by shop category and its values are cast straight to the
			// item enums; the rear wheel always copies the front wheel.
			kartModel = (KartModel)PlayerData.current.EquippedItems[(int)Shop.ItemCategoryNames.Karts];
			
			frontWheelType = (WheelModel)PlayerData.current.EquippedItems[(int)Shop.ItemCategoryNames.Wheels];
			rearWheelType = frontWheelType;
			
			hatType = (HatType)PlayerData.current.EquippedItems[(int)Shop.ItemCategoryNames.Hats];
			
			accessoryType = (AccessoryType)PlayerData.current.EquippedItems[(int)Shop.ItemCategoryNames.Accessories];
		}
		
		if (!firstRun_isReset)
		{
			firstRun_isReset = true;
			// This must run before the check below, which reads ragDoll.
			resetGame();
		}
		
		Time.timeScale = Paused ? 0f : 1f;
		
		// The end of the run needs an unconscious driver, a state past Starting and not Paused,
		// expired time and no combo in progress. With a threshold of 3, Crashed follows after
		// about 3 real seconds. showEndPopupTimer is not reset if a condition lapses in between.
		if (!ragDoll.isConscious && 
			gameState != GameState.Starting && 
			gameState != GameState.Paused &&
			runTimer > runTime &&
			StuntSettings.Instance.comboMultiplier == 0)
		{
			
			showEndPopupTimer += ((float)timeDifference.TotalMilliseconds *.001f);
			if (showEndPopupTimer >= showPopupAfterCrashThreshold)
			{
				gameState = GameState.Crashed;
			}
		}
		
		if (null != PlayerData.current && gameState == GameState.Starting)
		{
			// While the selector is open, every owned powerup in slots 0 to 2 is marked selected
			// again on each frame.
			if (currentPowerupSelector)
			{
				// add the powerups that the user has but hasn't selected to the list automatically
				
				for (int i = 0; i < 3; i++)
				{
					if (!playerSelectedPowerupsForCurrentRun[i] && PlayerData.current.powerups[i] > 0)
					{
						playerSelectedPowerupsForCurrentRun[i] = true;
					}
				}
			}
		}
		
		if (gameState == GameState.Playing)
		{
			float secondsElapsed = ((float)timeDifference.TotalMilliseconds *.001f);
			runTimer += secondsElapsed;
			// Unlike runTimer, this countdown uses scaled Time.deltaTime, and it is clamped so it
			// stops at zero.
			stuntRespawFreezeTimer = Mathf.Clamp(stuntRespawFreezeTimer - Time.deltaTime, 0, float.MaxValue);
			
			updateRespawnBoost();
			checkForRespawnNeeded();
			
			if (ragdollReviveRequired)
			{
				respawnTimer -= secondsElapsed;
				if (respawnTimer <= 0)
				{
					// Respawn!!!
					Vector3 position = CurrentKart.driver.headBody.transform.position + new Vector3(0, 2, 0);
					Ray ray = new Ray(position + new Vector3(0, 10, 0), new Vector3(0, -1, 0));
					RaycastHit rayHit;
					if (Physics.Raycast(ray, out rayHit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Level")))
					{
						position = (Vector2)(position + new Vector3(0, 10, 0) + new Vector3(0, -rayHit.distance + 3, 0));
					}
					
					// Horizontal motion is carried over to the new kart and vertical motion is
					// dropped.
					Vector3 newVelocity = CurrentKart.rigidbody.velocity;
					newVelocity.y = 0;
					
					// Destroyed immediately rather than at the end of the frame, so the objects
					// under it are gone before CreateKart searches the scene by tag and name.
					DestroyImmediate(CurrentKart.transform.parent.gameObject);	
					
					RevivePlayer(position);
					
					// Example: x speed 20 with a penalty of 0.33 becomes 13.4; the driver's bodies
					// keep the full 20.
					CurrentKart.rigidbody.velocity = (newVelocity * Mathf.Clamp(1 - crashSpeedPenalty, 0, 1));
					CurrentKart.driver.headBody.velocity = newVelocity;
					
					foreach (Rigidbody rb in CurrentKart.driver.GetComponentsInChildren<Rigidbody>())
					{
						rb.velocity = newVelocity;
					}
					
					ragdollReviveRequired = false;	
					
					respawnBoostTimer = respawnSpeedBoostTime;
					
					// A fresh boost from powerupPrefabs[0] is spawned only when the run has the
					// head start and no powerup is currently running.
					if (currentPowerup == null && HasSpeedboost == true)
					{
						Transform powerupTransform = (Transform)Instantiate(powerupPrefabs[0]);
						PowerupBase boost = powerupTransform.GetComponent<PowerupBase>();
						boost.kart = CurrentKart;
						boost.ragDoll = CurrentKart.driver;
						currentPowerup = boost;
					}
				}
			}
			
			if (runTimer >= runTime)
			{
				// Time-up waits until no stunt is active, the driver is conscious and the kart is
				// not flying. Passing null to OnRagdollKnockout then takes its game-over branch,
				// because runTimer >= runTime.
				if (!StuntSettings.IsActive &&
					CurrentKart.driver.isConscious &&
					!CurrentKart.IsFlying)
				{
					StuntSettings.Instance.ScoreCurrent();
					gameOverReason = GameOverReason.TimeUp;
					OnRagdollKnockout(null);
				}
			}
			
			// While the head of the sorted queue is an AtStart powerup, one is moved into
			// currentPowerup each frame.
			if (powerUps.Count > 0 && powerUps[0].activationType == PowerupActivationType.AtStart)
			{
				currentPowerup = powerUps[0];
				powerUps.RemoveAt(0);
			}
		}
		
		if (gameState == GameState.Crashed)
		{
			if (powerUps.Count > 0)
			{
				// In Crashed, leftover AtStart powerups are discarded, then the next queued one
				// becomes current; Crash is recorded only when nothing was queued.
				while (powerUps[0].activationType == PowerupActivationType.AtStart)
				{
					Debug.Log("Destroying obsolete powerup: " + powerUps[0]);
					powerUps.RemoveAt(0);
					if (powerUps.Count <= 0)
						break;
				}
				
				if (powerUps.Count > 0)
				{
					currentPowerup = powerUps[0];
					Debug.Log("Current powerup is " + currentPowerup);
					powerUps.RemoveAt(0);
				}
			}
			else if (gameOverReason == GameOverReason.None)
			{
				gameOverReason = GameOverReason.Crash;	
			}
		}
		
		if (currentPowerup != null)
		{
			// A powerup is activated once; it is destroyed after it reports isDone with
			// isActivated false.
			if (!currentPowerup.isActivated && !currentPowerup.isDone)
			{
				currentPowerup.Activate();
				currentPowerup.isActivated = true;
			}
				
			if (currentPowerup.isDone && !currentPowerup.isActivated)
			{
				Debug.Log("Destroying " + currentPowerup + " as it is done");
				Destroy(currentPowerup.gameObject);
				currentPowerup = null;
			}
		}
	}
	
	public void CreateKart(Vector3 startPosition)
	{
		// Restarting the freeze timer gives every new or respawned kart a grace period before
		// stall detection.
		stuntRespawFreezeTimer = stuntAndRespawnFreezeTime;
		
		kart = (Transform)Instantiate(kartPrefabs[(int)kartModel]);
		kart.position = startPosition;
		kart.transform.parent = this.transform;
		// The tag search returns a KartBody from the whole scene, which is why the old kart must
		// already be gone.
		kartBody = GameObject.FindGameObjectWithTag("KartBody").transform;
		KartController kartController = kart.GetComponentInChildren<KartController>();
		CurrentKart = kartController;
		
		// wheelPositions[0] holds the front wheel and [1] the rear; both wheels are turned 270
		// degrees about y and parented to the kart's first Rigidbody. Only the rear wheel emits
		// particles.
		Transform wheel1 = 
			(Transform)Instantiate(wheelPrefabs[(int)frontWheelType], 
				kartController.wheelPositions[0].position, 
				Quaternion.Euler(0, 270, 0));
		Transform wheel2 = 
			(Transform)Instantiate(wheelPrefabs[(int)rearWheelType], 
				kartController.wheelPositions[1].position, 
				Quaternion.Euler(0, 270, 0));
		
		wheel1.parent = kart.GetComponentInChildren<Rigidbody>().gameObject.transform;
		wheel2.parent = kart.GetComponentInChildren<Rigidbody>().gameObject.transform;		
		wheel2.GetComponent<Wheel>().enableParticleSystem = true;
		
		StuntTracker stuntTracker = kart.GetComponentInChildren<StuntTracker>();
		stuntTracker.frontWheel = wheel1.GetComponent<Wheel>();
		stuntTracker.rearWheel = wheel2.GetComponent<Wheel>();

		// The driver and the kart hold references to each other, and the driver is parented under
		// the kart.
		ragDoll = ((Transform)Instantiate(driverPrefabs[(int)driverType],
			kartController.driverPosition.position,
			Quaternion.identity)).GetComponent<Ragdoll>();
		// this loads/initializes the driver
		ragDoll.kart = kartController;
		kartController.driver = ragDoll;
		ragDoll.transform.parent = kart;
		
		// Add hats to the driver
		Head headSection = null;
			// The head and hip are found by their child object names.
			foreach (Transform child in ragDoll.GetComponentsInChildren<Transform>())
			{
				if (child.gameObject.name == "Head")
				{
					headSection = child.GetComponent<Head>();
				}
				else if (child.gameObject.name == "Hip")
				{
					// The hip is where this driver connects to the kart
					hipJoint = child.gameObject.AddComponent<HingeJoint>();
					hipJoint.connectedBody = kartBody.rigidbody;
					
					float hipForce = 100;
					
					if (PlayerPrefs.HasKey("handgrip"))
					{
						hipForce = PlayerPrefs.GetFloat("handgrip");
					}
					
					hipJoint.breakForce = float.PositiveInfinity;
					hipJoint.breakTorque = float.PositiveInfinity;
				}
			}
		
		if (null != headSection)
		{
			headSection.owner = ragDoll.GetComponent<Ragdoll>();
			if (hatType != HatType.None)
			{
				Transform myHat = (Transform)Instantiate(hatPrefabs[(int)hatType]);
				myHat.parent = headSection.GetComponentInChildren<Quad>().transform; 
				myHat.localPosition = Vector3.zero;
				hat = myHat.GetComponent<HatController>();
			}
		}
		
		// This is a scene-wide name search that returns the first Hip it finds; the camera and
		// score counter follow it.
		ragdollHip= GameObject.Find("Hip").transform;
		
		ragdollIsKnockedOut = false;
		
		// Every child named accessoryslot, in any letter case, receives the accessory; the field
		// keeps the last one created.
		foreach (Transform child in kart.GetComponentsInChildren<Transform>())
		{
			if (child.gameObject.name.ToLower() == "accessoryslot")
			{
				if (accessoryType != AccessoryType.None)
				{
					Transform accessoryItem =  (Transform)Instantiate(accessoryPrefabs[(int)accessoryType]);
					accessoryItem.parent = child.transform;
					accessoryItem.localPosition = Vector3.zero;
					accessory = accessoryItem;
				}
			}
		}
	}
	
	public void showPowerupSelector()
	{
		// With the menu allowed, the powerup selector opens and its play button is wired to close
		// it. Otherwise the flag is consumed and the control tutorial is shown, or in promo mode
		// the run starts at once.
		if (!DontShowPowerupMenu && !promoMode)
		{
			AdManager.ShowAd();
		
			// show the powerup selector!!!
			gameState = GameState.Starting;
			Transform p = (Transform)Instantiate(powerupSelectorPrefab, new Vector3(0, 0, -8), Quaternion.identity);
			p.parent = GameObject.Find("Menu").transform;
			p.localPosition = new Vector3(0, 0, -8);
			p.GetComponent<PowerupSelector>().playButton.TargetObject = this.gameObject;
			p.GetComponent<PowerupSelector>().playButton.OnClicked += destroyPowerupSelector;
			currentPowerupSelector = p;
			GameObject.Find("GameCamera").SendMessage("ShowPowerupTutorial");
		}
		else
		{
			Game.DontShowPowerupMenu = false;
			gameState = GameState.Starting;
			if (!promoMode)
			{
				GameObject.Find("TutorialManager").SendMessage("ShowTutorial", TutorialPhase.Control);
			}
			else
			{
				startGame();
			}
		}
	}
	
	private void destroyPowerupSelector(ButtonController sender)
	{
		// The button is expected to sit two levels below the selector's root, which is destroyed.
		Destroy(sender.transform.parent.parent.gameObject);
	}
	
	public void startGame()
	{
		// Without hearts, and outside promo mode, this returns before changing anything, so the
		// state stays Starting.
		if (!promoMode && !HeartsManager.Instance.HasHearts())
		{
			return;
		}
		
		GameObject crossPromo = GameObject.Find("CrossPromo");
		if (crossPromo)
		{
			crossPromo.GetComponent<CrossPromoButton>().Plays++;
		}
		
		ragdollReviveRequired = false;
		respawnBoostTimer = 0;
		
		AdManager.HideAd();
		GoalManager.ResetForRun();
		
		MusicPlayer.Current.StartPlaying();
		
		kart.gameObject.SetActiveRecursively(true);
		
		// Create powerups
		
		HasInsurance = false;
		HasSpeedboost = false;
		powerUps = new List<PowerupBase>();
		// Each selected slot from 0 to 2 is instantiated, bound to the current kart and driver,
		// removed from the player's stock and unselected.
		for (int i = 0; i < 3; i++)
		{
			if (playerSelectedPowerupsForCurrentRun[i])
			{
				Transform trans = (Transform)Instantiate(powerupPrefabs[i]);
				Debug.Log("Powerup instantiated..");
				PowerupBase p = trans.GetComponent<PowerupBase>();
				p.kart = kartBody.GetComponent<KartController>();
				p.ragDoll = p.kart.driver;
				powerUps.Add(p);
				
				if (p is RevivalPowerup)
				{
					HasInsurance = true;
				}
				
				if (p is TimePowerup)
				{
					HasTimeBoost = true;
				}
				
			    if (p is HeadStartPowerup)
			    {
			        HasSpeedboost = true;
			    }
				
				playerSelectedPowerupsForCurrentRun[i] = false;
				
				PlayerData.current.RemovePowerup(i);
			}
		}
		
				
		// The sort key is the activation order plus the activation type's enum value; for example,
		// order 1 with a type value of 2 sorts as 3. Ties keep their selection order.
		powerUps = powerUps.OrderBy(powerup => powerup.activationOrder + (int)powerup.activationType).ToList();

		isReset = false;
		
		Paused = false;
	    gameState = GameState.Playing;
		isReset = false;

		Debug.Log("Starting game..");
		
		// Each hand joint's break force is set from the kart's handGrip, so grip strength depends
		// on the kart.
		foreach (HingeJoint hj in ragDoll.handToKartJoints)
		{
			if (null != hj && null != kart && null != kart.GetComponentInChildren<KartController>())
			{
				hj.breakForce = kart.GetComponentInChildren<KartController>().handGrip;
			}
		}
		
		
		UsedPowerUps = new bool[3];
		
		for(int i = 0; i < powerUps.Count; i ++)
		{
			if (powerUps[i] is HeadStartPowerup)
				UsedPowerUps[1] = true;
			else if (powerUps[i] is RevivalPowerup)
				UsedPowerUps[2] = true;
			else if (powerUps[i] is TimePowerup)
				UsedPowerUps[0] = true;
		}
		
		EveryplayManager.StartRec();
	}

	
	/// <summary>
	/// Closes the pause menu, powerup selector and end popup if they are open, then rebuilds the
	/// scene before showing the main menu.
	/// </summary>
	public void showMenu()
	{
		AdManager.HideAd();
		
		EveryplayManager.StopRec();
		
		MusicPlayer.Current.Reset();
		// Clearing isReset makes the resetGame call below rebuild the scene.
		isReset = false;
		
		if (currentPauseMenu)
		{
			Destroy(currentPauseMenu.gameObject);
			Paused = false;
		}
		
		if (currentPowerupSelector)
		{
			Destroy(currentPowerupSelector.gameObject);
			Paused = false;
		}
		
		if(scoreCounter.hudController.endGamePopup)
		{
			Destroy(scoreCounter.hudController.endGamePopup.gameObject);
			Paused = false;
		}
		
		resetGame();	
		
		Menu.ShowMain();
	}
	
	/// <summary>
	/// The restart goes through the Menu object's startGame handler.
	/// </summary>
	public void playAgain()
	{
		EveryplayManager.StopRec();
		
		if (currentPauseMenu)
		{
			Destroy(currentPauseMenu.gameObject);
			Paused = false;
		}
		
		GameObject.Find("Menu").SendMessage("startGame");
	}
	
	public void resetGame()
	{
		if (!isReset)
		{
			// Clears the timers and the game-over reason before the scene is rebuilt.
			showEndPopupTimer = 0;
			runTimer = 0;
			gameOverReason = GameOverReason.None;
	
	        StuntSettings.Reset();
			
			// clear runs while gameState still holds the previous value, so a level built during
			// Starting survives this reset.
			clear();
			
			startDam = (Transform)Instantiate(startDamPrefab);
			startDam.parent = this.transform;
			startDam.position = new Vector3(0, 5, 3);
			
			Vector3 startPosition = Vector3.zero;
			foreach (Transform t in startDam.GetComponentsInChildren<Transform>())
			{
				if (t.gameObject.name == "SpawnPoint")
				{
					// The kart spawns 3 units toward the camera from the dam's SpawnPoint, or at
					// the origin if no SpawnPoint exists.
					startPosition = t.position + new Vector3(0, 0, -3);
					break;
				}
			}
			
			gameState = GameState.Starting;
			
			// The random biome is used only when no level survived clear.
			levelBiome = (LevelBiome)(UnityEngine.Random.Range(0, Enum.GetNames(typeof(LevelBiome)).Length));
	        
			if (null == level)
			{
				level = ((Transform)Instantiate(levelPrefabs[(int)levelBiome])).GetComponent<Level>();
				level.transform.parent = this.transform; // Parent it since its a singleton
			}
			
			CreateKart(startPosition);

		    // The scene is left frozen until startGame unpauses it.
		    Time.timeScale = 0;
			Paused = true;
			
			// The new score counter is linked to the hip, level, this controller, the stunt
			// tracker and the HUD.
			scoreCounter = ((Transform)Instantiate(scoreCounterPrefab)).GetComponent<ScoreCounter>();
			scoreCounter.PlayerCharacterHip = ragdollHip.GetComponent<Limb>();
			
			scoreCounter.level = level;
			scoreCounter.gameController = this;
			
			level.scoreCounter = scoreCounter;
			kart.GetComponentInChildren<StuntTracker>().scoreCounter = scoreCounter;
			
			Camera.mainCamera.GetComponentInChildren<HudController>().scoreCounter = scoreCounter;
			Camera.main.transform.position = new Vector3(-10, 0, -10);
			Camera.main.GetComponent<FollowTransform>().followObject = ragdollHip;
			// The camera starts 5 units above and 10 units behind the driver's hip, then follows
			// it.
			Camera.main.transform.position = ragdollHip.position - new Vector3(0, -5, 10);
			Camera.main.GetComponent<FollowTransform>().Reset();
			
			isReset = true;
			
			MusicPlayer.Current.Reset();
			
			if (false == disableTutorials)
			{
				createTutorials();
			}
			
			// A full garbage collection runs while the game is still frozen.
			System.GC.Collect();
		}
	}

	public void SwitchKart()
	{
		// Clearing isReset forces a full rebuild with the currently selected items.
		isReset = false;
		resetGame();
	}

	// Cleanup existing go
	// do a singleton destroy for ragdoll and level
	private void clear()
	{
		// Destroys every powerup in the scene, the level (unless the state is Starting), the kart,
		// the score counter, the ragdoll and the start dam. The immediate destroys keep scene
		// searches from finding old objects.
		HasInsurance = false;
		HasTimeBoost = false;
		foreach (PowerupBase powerup in FindSceneObjectsOfType(typeof(PowerupBase)))
		{
			Destroy(powerup.gameObject);
		}
		
		if (gameState != GameState.Starting)
		{
			if (null != level)
			{
				level.Clear();
				DestroyImmediate(level.gameObject);
				level = null;
			}
		}
		else
		{
			Debug.Log("Skipping level reset..");
		}
		
		if (null != kart)
		{	
			DestroyImmediate(kart.gameObject);
		}
		
		if (null != scoreCounter)
		{
			DestroyImmediate(scoreCounter.gameObject);
		}
		
		if (null != ragDoll)
		{
			// Only the Ragdoll component is removed here; its GameObject is a child of the kart.
			DestroyImmediate(ragDoll);
		}
		
		hat = null;

		if (startDam)
		{
			DestroyImmediate(startDam.gameObject);
		}
		
		kart = null;
		scoreCounter = null;
		ragDoll = null;
	}

	/// <summary>
	/// Static so it can be called without an instance; it works through CurrentGame and rebuilds
	/// the kart at the position plus respawnHeight.
	/// </summary>
	public static void RevivePlayer(Vector3 position)
	{
		GoalManager.SetCurrentAirFlipsToZero();
		
		
		// Rebuild ragdoll at where the characters head is 
		CurrentGame.ragDoll = null;
		CurrentGame.ragdollHip= null;
		CurrentGame.CreateKart(position + new Vector3(0, CurrentGame.respawnHeight, 0));
		
		
		if (null != lastKnockoutObject)
		{
			// Only the z rotation of the object the driver hit is copied, so the new kart lines up
			// with that chunk.
			float rot = lastKnockoutObject.transform.rotation.eulerAngles.z;
			Debug.Log("Setting kart rotation to chunk: " + rot);
			CurrentGame.CurrentKart.transform.rotation = Quaternion.Euler(0, 0, rot);
			CurrentGame.CurrentKart.driver.transform.rotation = Quaternion.Euler(0, 0, rot);
			lastKnockoutObject = null;
		}
		
		Camera.main.GetComponent<FollowTransform>().followObject = CurrentGame.ragdollHip;
		CurrentGame.scoreCounter.PlayerCharacterHip = CurrentGame.ragdollHip.GetComponent<Limb>();
		
		CurrentGame.gameState = GameState.Playing;
			
		// Find the powerups and update their kart..driver
		if (null != CurrentGame.currentPowerup)
		{
			// Queued and current powerups are rebound to the new kart and driver, because the old
			// ones were destroyed.
			CurrentGame.currentPowerup.kart = CurrentGame.kart.GetComponentInChildren<KartController>();
			CurrentGame.currentPowerup.ragDoll = CurrentGame.currentPowerup.kart.driver;
		}
		
		for (int i = 0; i < CurrentGame.powerUps.Count; i++)
		{
			CurrentGame.powerUps[i].kart = CurrentGame.kart.GetComponentInChildren<KartController>();
			CurrentGame.powerUps[i].ragDoll = CurrentGame.powerUps[i].kart.driver;
		}

		// The revive effect plays only if it exists and respawn particles are enabled.
		if (CurrentGame.reviveEffect && !CurrentGame.disableRespawnParticles)
		{
			CurrentGame.reviveEffect.transform.position = CurrentGame.kart.transform.position;
			CurrentGame.reviveEffect.Play();
		}

	}
	
	private void pauseGame()
	{
		// Escape toggles between Playing and Paused; in any other state it does nothing.
		if (gameState == GameState.Playing)
		{
			AdManager.ShowAd();
			
			EveryplayManager.PauseRec();
			
			gameState = GameState.Paused;
			Time.timeScale = 0;
			Paused = true;
			
			currentPauseMenu = ((Transform)Instantiate(pausePopupPrefab));
			currentPauseMenu.parent = GameObject.Find("Menu").transform;
			currentPauseMenu.localPosition = new Vector3(0, 0, -8);
		}
		else if (gameState == GameState.Paused)
		{
			AdManager.HideAd();
			
			EveryplayManager.ResumeRec();
			
			Paused = false;
			Time.timeScale = 1;
			
			gameState = GameState.Playing;

			if (currentPauseMenu)
			{
				Destroy(currentPauseMenu.gameObject);	
			}
		}
	}
	
	public void TailFlap(ButtonController sender)
	{
		// Jump is sent only while the driver is conscious, and no receiver is required.
		if(CurrentKart.driver.isConscious)
		{
			CurrentKart.SendMessage("Jump", SendMessageOptions.DontRequireReceiver);
			destroyJumpTutorial();
		}
	}
	
	private void updateRespawnBoost()
	{
		// Force is scaled by the frame time, so the total push over the boost window stays roughly
		// the same at any frame rate.
		if (respawnBoostTimer > 0)
		{
			respawnBoostTimer -= Time.deltaTime;
			CurrentKart.rigidbody.AddForce(respawnBoostForce * Time.deltaTime);
		}
	}
	
	private void checkForRespawnNeeded()
	{
		// Only before time runs out and after the grace period; with a threshold of 0, any
		// backward motion triggers a respawn.
		if (gameState == GameState.Playing && stuntRespawFreezeTimer <= 0)
		{
			if (runTimer < runTime && CurrentKart.rigidbody.velocity.x < respawnSpeedThreshold)
			{
				ragdollReviveRequired = true;
				return;
			}
		}
	}
	
	public void Lean(int dir)
	{
		// A lean in the opposite direction is ignored until the held direction has been released
		// for a frame.
		if (currentLeanDir == 0 || currentLeanDir == dir)
		{
			isLeanCalled = true;
			currentLeanDir = dir;
			
			if (CurrentKart.driver.isConscious)
			{
				CurrentKart.Lean(dir);
			}
			
			destroyControlTutorial();
		}
	}
	
	public void OnRagdollKnockout(Transform collider)
	{
		// Before time runs out, a knockout makes the hip break loose and starts a respawn. After
		// time runs out, it ends the run.
		if (null != hipJoint && runTimer < runTime)
		{
			hipJoint.breakForce = .1f; // it takes a certain amount of time before the kart;s tail comes off
		}
		
		lastKnockoutObject = collider;
		
		if (runTimer < runTime)
		{
			// A countdown already running is not restarted by further knockouts.
			if(respawnTimer <= 0f)
			{
				respawnTimer = respawnDelay;
				
				// With revival insurance, the current stunt is scored rather than failed.
				if (HasInsurance)
				{
					ComboCounter.instance.textColor = ComboCounter.instance.completedColor;
					StuntSettings.Instance.ScoreCurrent();
				}
				else
				{
					ComboCounter.instance.textColor = ComboCounter.instance.failedColor;
	            	StuntSettings.Instance.FailCurrent();
				}
				
				// The driver counts as conscious again so the end-of-run check does not fire
				// during the respawn countdown.
				ragDoll.isConscious = true;
				ragdollReviveRequired = true;
			}
		}
		else
		{
			// Game over!
			MusicPlayer.Current.state = MusicPlayer.MusicPlayerState.End;
			
			// The hat and accessory become free bodies limited to the x-y plane, and the driver is
			// marked unconscious, which starts the end-popup timer in Update.
			if (!ragdollIsKnockedOut && StuntSettings.Instance.comboMultiplier == 0)
			{
				// When the ragdoll gets knocked out, ungroup equipable accessories

				// Remove Hats!
				if (hat)
				{
					Rigidbody hatRigidbody = hat.gameObject.AddComponent<Rigidbody>();
					hatRigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY; 
				}
				
				if (accessory != null)
				{
					Rigidbody accessoryRigidBody = accessory.gameObject.AddComponent<Rigidbody>();
					accessoryRigidBody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY; 
					accessory = null;
				}
				
				ragdollIsKnockedOut = true;
				
				ragDoll.isConscious = false;
			}
		}
	}
}
