/*
 * Loops a running-out-of-time animation: the oil sprite shrinks from full height to empty over
 * drainTime while the smoke grows. When the oil runs out the kart's wheels fly off, and two
 * seconds later the cycle restarts.
 */
using UnityEngine;

public class TimePopup : MonoBehaviour 
{
	private float timer = 0.0f;
	public float drainTime = 2.0f;
	
	private float oilSpriteHeight = 0.0f;
	
	public Quad oilSprite;
	public ParticleSystem[] smokeParticles;
	
	public KartAnimator kartAnimator;
	
	void Start () 
	{
		timer = drainTime;
		oilSpriteHeight = oilSprite.Height;
	}
	
	void Update () 
	{
		timer -= Menu.DeltaTime;
		
		float percentageFilled = Mathf.Clamp(timer / drainTime, 0f, 1f);
		oilSprite.Height = percentageFilled*oilSpriteHeight;
		
		for (int i = 0; i < smokeParticles.Length; i++)
		{
			// Emission is 10 × (1 − fill³), so smoke stays low until late: at half full it is 10 ×
			// 0.875 = 8.75.
			smokeParticles[i].emissionRate = Mathf.Clamp(1.0f - percentageFilled*percentageFilled*percentageFilled, 0f, 1f) * 10.0f;
		}
		
		kartAnimator.wheelRotationSpeed = 1.0f;
		
		if (timer < 0.0f)
		{
			kartAnimator.LaunchWheels();
			kartAnimator.wheelRotationSpeed = 0.0f;
		}
		
		if (timer < -2f)
		{
			kartAnimator.ResetWheels();
			// The loop restarts at 2 seconds, whatever drainTime is.
			timer = 2.0f;
		}
	}
}
