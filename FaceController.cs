/*
 * Picks which face sprite the head shows each frame from its owner ragdoll's state, then points
 * the child Quad's texture rect at that cell of a 16-cell sheet. While the ragdoll is conscious, a
 * new face is chosen only after faceTimer runs out; each choice resets the timer to
 * minimumFaceTime. Hurt takes priority over a completed trick, which takes priority over speed,
 * flight and the default face. Once unconscious, the Hit or a death face is set every frame with
 * no timer.
 */
using UnityEngine;

public class FaceController : MonoBehaviour
{
	public FaceFrame currentFrame;

	Rect[] frames;
	Quad sprite;

	Head head;
	
	int deathFrameRandom;
	
	public float faceTimer;
	public float minimumFaceTime = 1f;
	
	public float megaSpeedThreshold = 40f;
	public float megaJumpThreshold = 8f;

	// Use this for initialization
	void Start ()
	{
		// Int overload, so 0 or 1; later added to FaceFrame.Death to pick one of two adjacent
		// death faces.
		deathFrameRandom = Random.Range(0, 2);
		
		sprite = GetComponentInChildren<Quad>();
		head = GetComponent<Head>();
		
		frames = new Rect[16];
		for (int y = 0; y < 2; ++y)
		{
			for (int x = 0; x < 8; ++x)
			{
				int i = x + 8*y;
				// Cells are 128 px in 8 columns by 2 rows, e.g. index 10 gives x=2, y=1, so
				// Rect(256, 128, 128, 128).
				frames[i] = new Rect(x*128, y*128, 128, 128);
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		faceTimer -= Time.deltaTime;
		if (head.owner.isConscious == true)
		{
			if (faceTimer <= 0)
			{
				if (head.owner.hurtTimer > 0)
				{
					currentFrame = FaceFrame.Hit;
					faceTimer = minimumFaceTime;
					return;
				}
				else if (head.owner.trickCompletedTimer > 0)
				{
					faceTimer = minimumFaceTime;
					currentFrame = FaceFrame.speedBoost;
					return;
				}
				else 
				{
				
					// Bomb is kept here so a fall face survives until hurt or a trick replaces it.
					if ((head.rigidbody.velocity.magnitude >= megaSpeedThreshold && currentFrame != FaceFrame.Bomb))
					{
						currentFrame = FaceFrame.GoFast;
						faceTimer = minimumFaceTime;
					}
					else 
					{
						if (currentFrame != FaceFrame.Bomb)
						{
							currentFrame = FaceFrame.Default;
							faceTimer = minimumFaceTime;
						}
						else
						{
							faceTimer = minimumFaceTime;
						}
					}
					
					if (head.owner.kart.IsFlying && currentFrame != FaceFrame.Bomb)
					{
						
						RaycastHit hit;
						// Casts straight down on the Level layer only, up to megaJumpThreshold;
						// ground within range gives Air, none gives Bomb.
						if (Physics.Raycast(new Ray(transform.position, new Vector3(0, -1, 0)), out hit, megaJumpThreshold, 1 << LayerMask.NameToLayer("Level")))
						{
							currentFrame = FaceFrame.Air;
							faceTimer = minimumFaceTime;
						}
						else
						{
							currentFrame = FaceFrame.Bomb;
							faceTimer = minimumFaceTime;
						}
					}
				}
			}
		}
		else
		{
			if (head.owner.hurtTimer > 0)
			{
				currentFrame = FaceFrame.Hit;
			}
			else
			{
				currentFrame = FaceFrame.Death + deathFrameRandom;
			}
		}
		
		// The enum value of currentFrame is used as the index into frames.
		sprite.textureRect = frames[(int)currentFrame];
	}
}
