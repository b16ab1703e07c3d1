/*
 * Tracks one kart wheel. It ray-casts down onto the Level layer to place the wheel sprite, decides
 * isGrounded through a timer so brief bounces don't count, and keeps groundedTime, airTime,
 * lastAirTime and lastGroundTouch for StuntTracker. Update also drives a dust particle system from
 * the run's progress, cubed. Once that value reaches 1 while no stunt is active, LateUpdate
 * detaches the wheel: the collider shrinks and the sprite is thrown off and falls under gravity.
 */
using UnityEngine;
using System;

public class Wheel : MonoBehaviour
{
  public float separateThreshhold = 0.33f;

  public bool isGrounded;
  public float groundedTime;
  public float airTime;
  private bool isSeparated;
  private float separateTimer;

  public float particleEmissionThreshold = 0.1f;
  public bool enableParticleSystem;
  public ParticleSystem particleSystem;
  public float maxParticleEmission = 20f;
  private ParticleSystem[] childParticleSystems;

  public WheelCollider wheelCollider;
  public Transform sprite;
  private RaycastHit hit;

  public float lastAirTime;
  public DateTime lastGroundTouch;

  private float downForceTimer;
  public Vector3 downForce;

  private int levelLayer;

  public float particleEmissionValue;
  public bool isDetached;

  public Vector3 flyAwayForce = new Vector3(20, 30, 0);
  private Vector3 flyAwayVelocity;

  private Vector3 dropPosition;

  // Call in FixedUpdate to make sure wheel is always forced downwards.
  public void ApplyDownforce(float time)
  {
    downForceTimer = time;
  }

  private void UpdateDetach()
  {
    if (!isDetached)
    {
      if (particleEmissionValue >= 1 && !StuntSettings.IsActive)
      {
        wheelCollider.radius *= 0.25f;
        isDetached = true;
        // x is random between minus half and the full flyAwayForce.x, plus half the kart's x
        // speed; y is fixed at flyAwayForce.y.
        flyAwayVelocity = new Vector3(UnityEngine.Random.Range(-flyAwayForce.x * 0.5f, flyAwayForce.x) + transform.parent.rigidbody.velocity.x * 0.5f, flyAwayForce.y, 0);
        dropPosition = sprite.transform.position;
      }
    }
    else
    {
      dropPosition += flyAwayVelocity * Time.deltaTime;
      dropPosition.z = 0;

      flyAwayVelocity += Physics.gravity * Time.deltaTime;

      sprite.transform.position = dropPosition;
    }
  }

  private void Start()
  {
    childParticleSystems = particleSystem.GetComponentsInChildren<ParticleSystem>();

    wheelCollider.brakeTorque = 0.01f;
    wheelCollider.enabled = true;

    levelLayer = 1 << LayerMask.NameToLayer("Level");

    separateThreshhold = 0.125f;

    Vector3 pos = particleSystem.transform.localPosition;
    pos.x = 0.2f;
    particleSystem.transform.localPosition = pos;
  }

  private void LateUpdate()
  {
    UpdateDetach();
  }

  private void Update()
  {
    // Halfway through the run this gives 0.125, above the default 0.1 threshold, so the emission
    // rate is 2.5 with maxParticleEmission 20. At 40% it gives 0.064, and the system stops.
    particleEmissionValue = Mathf.Clamp(Mathf.Pow(Game.CurrentGame.runTimer / Game.CurrentGame.runTime, 3.0f), 0, 1);

    particleSystem.enableEmission = true;

    if (particleEmissionValue > particleEmissionThreshold)
    {
      particleSystem.emissionRate = particleEmissionValue * maxParticleEmission;

      if (!particleSystem.isPlaying)
      {
        particleSystem.Play(true);
      }
    }
    else if (particleSystem.isPlaying)
    {
      particleSystem.Stop(true);
    }

    bool touchingGround = false;
    // The reach is the suspension distance plus 1.25 wheel radii.
    if (Physics.Raycast(wheelCollider.transform.position, -Vector3.up, out hit, wheelCollider.suspensionDistance + wheelCollider.radius * 1.25f, levelLayer))
    {
        touchingGround = true;
        sprite.position = hit.point + (wheelCollider.transform.up * wheelCollider.radius);

        // airTime still holds the length of the jump here, because isGrounded, which resets it, is
        // updated further down.
        if (airTime > 1f)
        {
            //Landing at high vertical speed, emit grumpy
            if (Mathf.Abs(transform.parent.rigidbody.velocity.y) > 45f)
            {
                Game.CurrentGame.PlayerSounds.Play(8, 11);
                transform.parent.GetComponent<KartController>().driver.ShowGrumpyFaceNow();
            }
        }
    }
    else if (!isDetached)
      sprite.position = wheelCollider.transform.position - (wheelCollider.transform.up * wheelCollider.radius);

    // This overrides the radius-based placement just above, so an airborne, attached wheel hangs a
    // full suspension distance below its collider.
    if (!touchingGround && !isDetached)
      sprite.position = wheelCollider.transform.position - (wheelCollider.transform.up * wheelCollider.suspensionDistance);
    
    if (touchingGround)
    {
      // With the threshold of 0.125 at 60 fps, about eight airborne frames fill the timer and
      // clear isGrounded, and as many touching frames drain it and set isGrounded again.
      separateTimer = Mathf.Clamp(separateTimer - Time.deltaTime, 0, separateThreshhold);
      
      if (separateTimer <= 0 && !isGrounded)
      {
        isGrounded = true;
        lastGroundTouch = System.DateTime.Now;
      }
    }
    else
    {
      separateTimer = Mathf.Clamp(separateTimer + Time.deltaTime, 0, separateThreshhold);

      if (separateTimer >= separateThreshhold)
      {
        isGrounded = false;
      }
    }

    if (isGrounded)
    {
      airTime = 0;
      groundedTime += Time.deltaTime;
    }
    else
    {
      airTime += Time.deltaTime;
      // Keeps the length of the latest jump after landing, until StuntTracker zeroes it.
      lastAirTime = airTime;
      groundedTime = 0;
    }

    if (StuntSettings.Instance.visualizeWheelGroundedState)
      sprite.GetComponent<tk2dSprite>().color = isGrounded ? Color.white : Color.red;
    else
      sprite.GetComponent<tk2dSprite>().color = Color.white;

    // rpm·360/60 is degrees per second, so 60 rpm turns the sprite a full 360° each second.
    var rot = sprite.localEulerAngles;

    // Rotate the wheels
    rot.z = Mathf.Repeat(rot.z - Time.deltaTime * wheelCollider.rpm * 360 / 60, 360);

    if(!isDetached)
      sprite.transform.localRotation = Quaternion.Euler(rot);
  }
}
