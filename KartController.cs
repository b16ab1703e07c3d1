/*
 * Drives the player's kart. While the driver is conscious, each frame it adds a launch force after
 * spawn and a forward push that depends on the score. Once the driver is not conscious, it brakes,
 * damps velocity and switches colliders to a friction material. Input arrives through Lean, which
 * tilts the driver ragdoll. At most once per lean-freeze interval, Lean also either jumps when the
 * wheels are grounded or queues a kart lean, which FixedUpdate turns into opposing forces at the
 * two wheel positions. Jumps spend tail flaps, which recharge one at a time. A trail follows the
 * combo state, and a speed particle effect plays above a velocity threshold.
 */
using UnityEngine;

public class KartController : MonoBehaviour {
	/// <summary>
	/// Relative rotates the jump force into the kart's local frame; Absolute pushes straight up in
	/// world space.
	/// </summary>
	public enum JumpMode { Relative, Absolute };
	public JumpMode jumpMode;

	public float jumpForce;
	public int maxTailFlaps=4;
	public int tailFlaps;
	/// <summary>
	/// Accumulates time toward the next flap; it is held at zero while flaps are full, so a full
	/// bar carries no partial progress into the next spend.
	/// </summary>
	float tailFlapRechargeTimer;
	public float tailFlapRechargeTime=1.0f;
	public float sensitivity = 1.0f;
	
	
	public enum ControlMode { Touch, Tilt, TinyWings, Jetpack };
	public ControlMode controlMode;
	
	public bool tempSetAttachHipToKart;
	/// <summary>
	/// Static, so it is shared by every kart instance; Start forces it to true.
	/// </summary>
	public static bool attachHipToKart;
	
	
	
	public float handGrip=1000.0f;
	public Transform centerOfMass;
	
	
	
	public Ragdoll driver;

	private StuntTracker stuntTracker;
	
	private float spawnForceTimer;
	
	public float spawnControlFreezeTime=3.0f;
	private float spawnControlFreezeTimer;
	
	public bool suckCoins;
	
	
	TrailRenderer comboTrail;
	
	public Material comboTrailMaterial;
	public float comboTrailLength;
	public float comboTrailStartHeight;

	public float speedEffectThreshold=2.0f;
	ParticleSystem speedEffect;
	

	/// <summary>
	/// Called once from Start, before Update uses either object. The trail starts at zero width so
	/// it stays invisible until updateComboTrail widens it, and the speed effect is made a child of
	/// the kart.
	/// </summary>
	void createComboTrail() {
		comboTrail = gameObject.AddComponent<TrailRenderer>();
		
		comboTrail.material = comboTrailMaterial;
		comboTrail.time = comboTrailLength;
		comboTrail.endWidth = 0.0f;
		comboTrail.startWidth = 0.0f;
		
		speedEffect = ((Transform)Instantiate(Game.CurrentGame.speedEffectPrefab)).GetComponent<ParticleSystem>();
		
		// attach the speed effect to this object
		speedEffect.transform.parent = this.transform;
	}
	
	void updateComboTrail() {
		// Each frame moves the width 12.5% of the remaining gap toward its target (from 0 toward
		// 1: 0.125, then 0.234), so the trail fades in and out rather than popping; the rate
		// depends on frame rate.
		if(StuntSettings.Instance.comboMultiplier > 0.0f) {
			comboTrail.startWidth = Mathf.Lerp(comboTrail.startWidth, comboTrailStartHeight, 0.125f);
		}
		else {
			comboTrail.startWidth = Mathf.Lerp(comboTrail.startWidth, 0.0f, 0.125f);
		}


		// Re-pinned every frame so the effect sits at the kart origin with a fixed world rotation
		// however the kart spins.
		speedEffect.transform.localPosition = Vector3.zero;
		speedEffect.transform.rotation = Quaternion.Euler(0.0f, -90.0f, 0.0f);

		
			
		if(this.rigidbody.velocity.magnitude > speedEffectThreshold) {
			// Play and Stop run only on a change of state, so the emitter is not restarted every
			// frame.
			if(!speedEffect.isPlaying) {
				speedEffect.Play(true);
			}
			
		}
		else {
			if(speedEffect.isPlaying) {
				speedEffect.Stop(true);
			}
			
		}

	}
	
	
	
	
	public float tiltSmoothness=0.25f;
	
	/// <summary>
	/// True only when both wheels have been airborne for more than 0.1 seconds; StuntSettings
	/// pauses the combo countdown while this holds.
	/// </summary>
	public bool IsFlying {
		get {
			return 
			(stuntTracker.frontWheel.airTime > 0.1f && stuntTracker.rearWheel.airTime > 0.1f);
		}
	}
	
	void Start() {
		spawnForceTimer = PhysicsSettings.Current.accelerationTimeAfterSpawn;
		tailFlaps = maxTailFlaps;
		Physics.gravity = new Vector3(0.0f, -PhysicsSettings.Current.Gravity, 0.0f);
		
		
		
		// Overrides the inspector values for control mode and hand grip.
		controlMode = ControlMode.Touch;
		
		handGrip = 1000.0f;
		attachHipToKart = true;
		
		// Scales the inspector value into force units: with ControlSensitivity 1 and sensitivity 1
		// this gives 200000, which Lean and FixedUpdate then multiply by the frame time.
		sensitivity = 200000.0f * PhysicsSettings.Current.ControlSensitivity * sensitivity;
		
		
		stuntTracker = GetComponent<StuntTracker>();

		
		// Cached so Update can swap physics materials once the driver is unconscious.
		ownColliders = GetComponentsInChildren<Collider>();
		driverColliders = driver.GetComponentsInChildren<Collider>();

		
		cameraController = GameObject.Find ("GameCamera").GetComponent<FollowTransform>();
		createComboTrail();
		
		// Both timers start full, so kart lean and jump are blocked briefly after spawn and lean
		// force ramps up from zero.
		leanFreezeTimer = leanControlFreezeTime;
		spawnControlFreezeTimer = spawnControlFreezeTime;

	}
	
	public bool requireBothTiresGroundedToJump=true;
	
	void Update() {		
		leanFreezeTimer = Mathf.Max(0.0f, leanFreezeTimer - Time.deltaTime);
		spawnControlFreezeTimer = Mathf.Max(0.0f, spawnControlFreezeTimer - Time.deltaTime);
		
		updateComboTrail();
		
		if(driver.isConscious) {
			GoalManager.UpdateRunDistance(Time.deltaTime * this.rigidbody.velocity.magnitude);
			
			// For accelerationTimeAfterSpawn seconds of play, a constant extra X force launches
			// the kart.
			if(spawnForceTimer > 0.0f && Game.CurrentGame.gameState == GameState.Playing) {
				spawnForceTimer -= Time.deltaTime;
				rigidbody.AddForce(PhysicsSettings.Current.accelerationForceAfterSpawn, 0, 0);
			}	
			
			
			
			
			this.rigidbody.centerOfMass = centerOfMass.localPosition;
			
			rigidbody.AddForce(PhysicsSettings.GetCurrentPushForce(Game.CurrentGame.scoreCounter.score), 0.0f, 0.0f);
		}
		else {
			this.rigidbody.centerOfMass = Vector3.zero;
			
			// Brakes, velocity damping and friction on the kart apply only while it is not hidden;
			// driver colliders get friction either way.
			if(!isHidden) {
				stuntTracker.frontWheel.wheelCollider.brakeTorque = 600;
				stuntTracker.rearWheel.wheelCollider.brakeTorque = 600;
				
				rigidbody.AddForce( -rigidbody.velocity * 0.9f );
				
				foreach(Collider c in ownColliders) {
					c.sharedMaterial = Game.CurrentGame.frictionMaterial;
				}
				
			}
			
			foreach(Collider c in  driverColliders) {
				c.sharedMaterial = Game.CurrentGame.frictionMaterial;
			}
			

		}
		
		// Example: with recharge time 1.0 and 2 of 4 flaps, flaps reach 3 after 1 s and 4 after 2
		// s, after which the timer stays at 0.
		if(tailFlaps < maxTailFlaps){
			tailFlapRechargeTimer += Time.deltaTime;
			if(tailFlapRechargeTimer >= tailFlapRechargeTime) {
				tailFlapRechargeTimer = 0.0f;
				tailFlaps++;
			}
		}
		else {
			tailFlapRechargeTimer = 0.0f;
		}


		currentValue = 0.0f; 

		if(currentValue != 0.0f) {
			Lean(currentValue);
		}
	}
	
	public bool leanWhenJumping;
	
	private bool leanRequested;
	private float leanDir;
	
	public float leanControlFreezeTime=0.05f;
	private float leanFreezeTimer;
	
	public bool ignoreJumpFreezeTime;
	
	/// <summary>
	/// The driver leans on every call, scaled by -sensitivity. The kart action fires at most once
	/// per leanControlFreezeTime: a jump (plus an optional lean) when the grounding rule holds,
	/// otherwise a queued kart lean. Nothing happens while the driver is unconscious.
	/// </summary>
	public void Lean(float dir) {
		if(driver.isConscious)  {
			driver.Lean(dir * -sensitivity  * Time.deltaTime);
			
			if(leanFreezeTimer <= 0.0f) {
				leanFreezeTimer = leanControlFreezeTime;
				

				// With requireBothTiresGroundedToJump set, both wheels must touch ground; without
				// it, either one is enough.
				if((requireBothTiresGroundedToJump && stuntTracker.frontWheel.isGrounded && stuntTracker.rearWheel.isGrounded) || (((stuntTracker.frontWheel.isGrounded || stuntTracker.rearWheel.isGrounded)) && !requireBothTiresGroundedToJump)) {
					
					Jump();
					
					if(leanWhenJumping) {
						LeanKart(dir);
					}
					
				}
				else {
					LeanKart(dir);
				}
			}
		}	
	}
	
	/// <summary>
	/// Applies a queued lean as opposite up forces at wheelPositions 0 and 1, which rotates the
	/// kart without net lift. The multiplier ramps from 0 after spawn to 1; with a 3 s freeze and
	/// 1.5 s left it is 0.5. The request is cleared every step, so each queued lean yields one
	/// push.
	/// </summary>
	void FixedUpdate() {
		if(leanRequested) {
			float spawnControlMultiply = Mathf.Clamp( 1.0f - (spawnControlFreezeTimer / spawnControlFreezeTime), 0.0f, 1.0f);
			
			bool lr = leanDir > 0.0f;
			bool rl = leanDir < 0.0f;
			
			if(lr) {
				rigidbody.AddForceAtPosition(transform.up*-sensitivity*spawnControlMultiply * Time.fixedDeltaTime, wheelPositions[0].position);
				rigidbody.AddForceAtPosition(transform.up*sensitivity*spawnControlMultiply * Time.fixedDeltaTime, wheelPositions[1].position);
			}
			else {
				rigidbody.AddForceAtPosition(transform.up*sensitivity*spawnControlMultiply * Time.deltaTime, wheelPositions[0].position);
				rigidbody.AddForceAtPosition(transform.up*-sensitivity*spawnControlMultiply * Time.deltaTime, wheelPositions[1].position);
			}
		}
		
		leanRequested = false;
	}
	
	public Transform[] wheelPositions;
	
	/// <summary>
	/// Only the first request per physics step is kept; later calls before FixedUpdate are ignored.
	/// </summary>
	private void LeanKart(float dir) {
		if(!leanRequested) {
			leanRequested = true;
			leanDir = dir;
		}
	}
	
	public Vector3 jumpForcePosition;
	
	/// <summary>
	/// Spends one flap to play a sound, flap the tail and add jumpForce at jumpForcePosition, a
	/// local point converted to world space, so an off-center point also adds torque. With
	/// ignoreJumpFreezeTime set, flaps are forced to 1, so every call jumps and leaves 0.
	/// </summary>
	public void Jump() {
		if(ignoreJumpFreezeTime) {
			tailFlaps = 1;
		}
		
		if(tailFlaps > 0) {
			Game.CurrentGame.PlayerSounds.Play(SoundKey.Playback, 7);
			
			
			driver.tail.Flap();
			

				Vector3 jumpForceVector;
				
				jumpForceVector = new Vector3(0.0f, jumpForce, 0.0f);
				
				if(jumpMode == JumpMode.Relative) {
					jumpForceVector = transform.TransformDirection(jumpForceVector);
				}
				
				rigidbody.AddForceAtPosition(jumpForceVector, transform.TransformPoint(jumpForcePosition));
			
			tailFlaps--;

		}
		
		
	}
	
	public Transform driverPosition;

	private float currentValue = 0.0f;
	
	private Collider[] driverColliders;
	private Collider[] ownColliders;
	

	private FollowTransform cameraController;
	
	private bool isHidden;
}
