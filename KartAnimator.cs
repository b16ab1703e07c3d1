/*
 * Animates a tutorial kart each frame according to the selected phase: it spins the wheels, rocks
 * side to side, flips over and back, or throws its wheels off. In the Tilt and Flip phases it also
 * enlarges the left or right button on the ButtonAnimator to match the motion. Other components
 * drive it: LaunchWheels starts the wheel throw once, ResetWheels puts the wheel sprites back, and
 * wheelRotationSpeed is set from outside. Motion advances by fixed steps per frame, not by elapsed
 * time.
 */
using UnityEngine;

public class KartAnimator : MonoBehaviour 
{

	public enum AnimationPhase
	{
		Tilt,
		Flip,
		TimeUp,
		Generic,
	}
	
	public AnimationPhase tutorialAnimation;
	public Transform[] wheels;
	
	public ButtonAnimator buttonAnimator;

	public float wheelRotationSpeed = 0f;
	public float flipSpeed = 20f;
	
	private float tiltDirection = 0f;
	private float timer = 0f;	
	
	private float flipDirection = 0f;
	private float targetFlipDirection = 0f;
	private float currentRotation = 0f;

	private bool wheelsOff = false;
	private Vector3[] wheelVelocities;
	
	private float wheelOffTimer = 0f;
	
	private Vector3 wheelGravity = new Vector3(0f, -2f, 0f);
	
	public void LaunchWheels ()
	{
		if (!wheelsOff)
		{
			wheelsOff = true;
			wheelOffTimer = 0.0f;		
			// Only two velocities are built, so the TimeUp loop needs wheels to have no more than
			// two entries. Integer Random.Range excludes its maximum, so the upward speed is 0 to
			// 14 and the sideways speed is -5 to 4.
			wheelVelocities = new Vector3[] { new Vector3(0, Random.Range(0, 15), Random.Range(-5, 5)),
										      new Vector3(0, Random.Range(0, 15), Random.Range(-5, 5)) };
		}
	}

	public void ResetWheels ()
	{
		if (wheelsOff)
		{
			wheelsOff = false;
			for (int i = 0; i < wheels.Length; i++)
		    {
				// Restores each wheel sprite to the resting local position that TimeUp also holds
				// it at while the wheels are attached.
				wheels[i].GetComponentInChildren<tk2dSprite>().transform.localPosition = new Vector3(3f, 0.0f,0.0f);
			}
		}
	}
	
	void Start () 
	{
		flipDirection = 0f;
		// Flip starts at rest and eases toward turning in the negative direction.
		targetFlipDirection = -1f;
	}
		
	void Update () 
	{
		// wheels
		for (int i = 0; i < wheels.Length; i++)
		{
			wheels[i].RotateAroundLocal(Vector3.forward, wheelRotationSpeed);
		}
		
		switch(tutorialAnimation) 
		{
		case AnimationPhase.Tilt:
			timer += 0.1f;
			// timer grows by 0.1 per frame, so the tilt swings between -35 and 35 degrees, with a
			// full cycle about every 63 frames (2π / 0.1).
			tiltDirection = Mathf.Sin(timer)*35f;
			
			 if (null != buttonAnimator)
			{
				 // The button on the side the kart leans toward is enlarged: a negative angle
				 // enlarges the right button.
				 buttonAnimator.rightButtonScale = tiltDirection < 0 ? 1.2f : 1.0f;
				 buttonAnimator.leftButtonScale = tiltDirection > 0 ? 1.2f : 1.0f;
			}
			
			Quaternion targetRotation = Quaternion.Euler (0f, 0f, tiltDirection);
			transform.localRotation = Quaternion.Slerp (transform.localRotation, targetRotation, 0.25f);		
			break;
		case AnimationPhase.Flip:
			
			currentRotation += flipDirection * flipSpeed;
			// The rotation runs past -30 degrees one way and past 390 the other way before the
			// target direction reverses. flipDirection then eases toward the new sign over several
			// frames, so the kart overshoots a little before it swings back.
			if (flipDirection < 0f)
			{
				if (currentRotation <= -30f)
				{
					targetFlipDirection = targetFlipDirection * -1;	
				}
			}
			else if (flipDirection > 0f)
			{
				if (currentRotation >= (360 + 30))
				{
					targetFlipDirection = targetFlipDirection * -1;						
				}
			}
			
			// Moves a quarter of the way each frame. From -1 toward 1 the values go -0.5, -0.125,
			// then about 0.16, so the button highlights swap on the third frame.
			flipDirection = Mathf.Lerp(flipDirection, targetFlipDirection, 0.25f);
				
			if (null != buttonAnimator)
			{
				 buttonAnimator.rightButtonScale = flipDirection < 0f ? 1.2f : 1f;
				 buttonAnimator.leftButtonScale = flipDirection > 0f ? 1.2f : 1f;
			}
			
			targetRotation = Quaternion.Euler (0f, 0f, currentRotation);
			transform.localRotation = Quaternion.Slerp (transform.localRotation, targetRotation, 0.75f);
			break;
		case AnimationPhase.TimeUp:
			if (wheelsOff)
			{
				// Gravity adds -0.2 per frame to each vertical velocity. The offset is the current
				// velocity times the accumulated time, recomputed each frame. For example, a
				// vertical speed of 10 becomes 9.8 on the first frame, which gives an offset of
				// 9.8 × 0.16 ≈ 1.57.
				wheelOffTimer += 0.16f;
				for (int i = 0; i < wheels.Length; i++)
				{
					wheelVelocities[i] += wheelGravity * 0.1f;
					Vector3 displacement = wheelVelocities[i] * wheelOffTimer;
					// Setting the rotation here replaces the spin applied at the top of Update on
					// this frame.
					wheels[i].localRotation = Quaternion.Euler(0, 90, 0);
					wheels[i].GetComponentInChildren<tk2dSprite>().transform.localPosition = displacement;
				}
			}
			else
			{
				for (int i = 0; i < wheels.Length; i++)
				 {
					wheels[i].GetComponentInChildren<tk2dSprite>().transform.localPosition = new Vector3(3f, 0.0f,0.0f);
				}
			}
			break;
		}
	}
}
