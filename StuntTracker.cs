/*
 * Detects flips, wheelies and landings from the kart's z rotation and the grounded state of two
 * Wheel components, and reports them to the StuntSettings singleton. While both wheels are
 * airborne, each frame's rotation change is summed into flipRotation until the sum passes
 * flipThreshold in either direction. When one wheel has been up long enough and the other down
 * long enough, it reports a wheelie. With both wheels down, it scores a landing once from the
 * wheels' lastAirTime and lastGroundTouch, then zeroes the flip state.
 */
using UnityEngine;
using System;

public class StuntTracker : MonoBehaviour
{
  private bool isTracking;

  private float referenceAngle;
  private float currentAngle;

  public float wheelSeparationThreshhold;
  
  public Stunt currentStunt;

  public Wheel frontWheel;
  public Wheel rearWheel;

  public float currentStuntScore;

  public ScoreCounter scoreCounter;

  public bool IsGrounded { get { return frontWheel.isGrounded && rearWheel.isGrounded; } }

  public float deltaRotation;
  public float currentRotation;
  private float lastRotation;
  public float flipRotation;
  public int flipCount;
  private float wheelieTimer;
  
  private void Start()
  {
    currentStunt = Stunt.None;
  }

  public void ResetCurrentStuntData()
  {
    flipCount = 0;
    flipRotation = 0;
    deltaRotation = 0;
  }

  private void Update()
  {
    // The delta is taken before currentRotation is refreshed, so it is the change between the two
    // previous readings: lastRotation minus currentRotation, wrapped. A positive value means the z
    // angle went down.
    deltaRotation = angleDiff(currentRotation, lastRotation);
    lastRotation = currentRotation;
    currentRotation = transform.rotation.eulerAngles.z;

    //Handle flips
    if (!frontWheel.isGrounded && !rearWheel.isGrounded)
    {
      StuntSettings.Instance.EndWheelie();
      wheelieTimer = 0f;
      flipRotation += deltaRotation;

      if(Mathf.Abs(flipRotation) > 40)
        StuntSettings.FlipInProgress();
      else
        StuntSettings.FlipNotInProgress();
      
      // A positive sum (z angle decreasing) counts as a front flip and a negative one as a
      // backflip; the sum restarts at zero each time, so a long spin can score several flips.
      if (flipRotation > (StuntSettings.Instance.flipThreshold))
      {
        flipRotation = 0;
        deltaRotation = 0;
        flipCount++;
        Debug.Log("Flip!");
        StuntSettings.Instance.FrontFlip();
      }
      else if (flipRotation < (-StuntSettings.Instance.flipThreshold))
      {
        flipRotation = 0;
        deltaRotation = 0;
        flipCount++;
        Debug.Log("backflip!");
        StuntSettings.Instance.BackFlip();
      }
    }

    //Handle wheelies
    if ((!frontWheel.isGrounded && rearWheel.isGrounded ||
         frontWheel.isGrounded && !rearWheel.isGrounded))
    {
      if (!frontWheel.isGrounded)
      {
        if (frontWheel.airTime > StuntSettings.Instance.wheelieStartThreshold &&
            rearWheel.groundedTime > StuntSettings.Instance.wheelieStartThreshold)
        {
          deltaRotation = 0;
          flipCount = 0;
          // Zeroing the grounded wheel's lastAirTime stops the end of the wheelie from passing the
          // both-wheels air-time check below as a landing.
          rearWheel.lastAirTime = 0;
          StuntSettings.FlipNotInProgress();
          StuntSettings.Instance.Wheelie(Time.deltaTime);
        }
      }
      else if (!rearWheel.isGrounded)
      {
        if (rearWheel.airTime > StuntSettings.Instance.wheelieStartThreshold &&
            frontWheel.groundedTime > StuntSettings.Instance.wheelieStartThreshold)
        {
          deltaRotation = 0;
          flipCount = 0;
          frontWheel.lastAirTime = 0;
          StuntSettings.FlipNotInProgress();
          StuntSettings.Instance.Wheelie(Time.deltaTime);
        }
      }
    }

    //Handle landings
    if (frontWheel.isGrounded && rearWheel.isGrounded)
    {
      if (frontWheel.lastAirTime >= StuntSettings.Instance.airTimeRequiredForPerfectLanding && rearWheel.lastAirTime >= StuntSettings.Instance.airTimeRequiredForPerfectLanding)
      {
        TimeSpan lastGroundTouchDifference = frontWheel.lastGroundTouch - rearWheel.lastGroundTouch;
        // Milliseconds times 0.01, so a 150 ms gap between the two wheels touching down gives 1.5,
        // which is compared against perfectLandingThreshold.
        float difference = Mathf.Abs((float)lastGroundTouchDifference.TotalMilliseconds * 0.01f);
        StuntSettings.Instance.EndWheelie();

        if (difference <= StuntSettings.Instance.perfectLandingThreshold)
        {
          StuntSettings.Instance.PerfectLanding();
        }
        else
        {
          StuntSettings.Instance.EndCombo();
        }
      }

      // These are cleared on every frame with both wheels grounded, so a landing is scored only on
      // the first such frame after a long enough jump.
      frontWheel.lastAirTime = 0;
      rearWheel.lastAirTime = 0;
      
      flipRotation = 0;
      deltaRotation = 0;
      flipCount = 0;
      StuntSettings.FlipNotInProgress();
    }
  }

  // Marks the current rotation as "Zero" and starts tracking for a flip or wheelie.
  public void StartTracking()
  {
    referenceAngle = transform.localRotation.eulerAngles.z;
    currentAngle = 0;
    isTracking = true;
  }

  public void StopTracking()
  {
    isTracking = false;
  }

  private float angleDiff(float firstAngle, float secondAngle)
  {
    // Wraps the result into -180..180: firstAngle 350 and secondAngle 10 give -340, then 20.
    var diff = secondAngle - firstAngle;

    while (diff < -180) diff += 360;
    while (diff > 180) diff -= 360;

    return diff;
  }

  private void OnDrawGizmos()
  {
  }
}
