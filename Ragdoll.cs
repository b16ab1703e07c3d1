/*
 * Holds the per-character state that FaceController reads: consciousness, hurt and trick timers,
 * and the head lean. Start links each child Limb to this ragdoll and finds the child named Head.
 * Update counts the timers down and eases the lean back toward zero.
 */
using UnityEngine;

public class Ragdoll : MonoBehaviour
{
    public HingeJoint[] handToKartJoints;

    public bool isConscious;

	public Rigidbody headBody;
	public float mass;
	
	public Tail tail;
	
	public float hurtTimer;
	public float trickCompletedTimer;
	
	public KartController kart;
	
	private float headLeanValue;

    // Use this for initialization
    void Start ()
	{
		isConscious = true;
		
		foreach (Transform limb in transform)
		{
			if (null != limb.GetComponent<Limb>())
				limb.GetComponent<Limb>().owner = this;

			if (limb.gameObject.name == "Head")
			{
				headBody = limb.rigidbody;
			}
		}
    }

    // Update is called once per frame
    void Update ()
	{
		hurtTimer = Mathf.Clamp(hurtTimer - Time.deltaTime, 0, 1000);
		trickCompletedTimer = Mathf.Clamp(trickCompletedTimer - Time.deltaTime, 0, 1000);
		
		// Moves 5% of the way to zero each frame, e.g. 10 becomes 9.5.
		headLeanValue = Mathf.Lerp(headLeanValue, 0, 0.05f);
		
		// Repeats the Start scan when no Head child has been found yet.
		if (null == headBody)
		{
			foreach (Transform limb in transform)
			{
				if (null != limb.GetComponent<Limb>())
					limb.GetComponent<Limb>().owner = this;

				if (limb.gameObject.name == "Head")
				{
					headBody = limb.rigidbody;
				}
			}
		}
		
		Vector3 r = headBody.GetComponentInChildren<Quad>().transform.localRotation.eulerAngles;
		r.z = headLeanValue;
		headBody.GetComponentInChildren<Quad>().transform.localRotation = Quaternion.Euler(r);
    }
	
	public void ShowGrumpyFaceNow()
	{
		if (headBody.GetComponent<FaceController>().currentFrame != FaceFrame.speedBoost)
		{
			// A zero timer makes FaceController choose again on its next Update, and the hurt
			// timer makes it choose Hit.
			headBody.GetComponent<FaceController>().faceTimer = 0;
			hurtTimer = 1f;
		}
	}
	
	public void ShowStuntCompletedFace()
	{
		headBody.GetComponent<FaceController>().faceTimer = 0;
		trickCompletedTimer = 1f;
	}
	
	public void Lean(float value)
	{
		// Scaled and clamped to ±45 degrees, e.g. value 1000 adds 3.
		headLeanValue += value * 0.003f;
		headLeanValue = Mathf.Clamp(headLeanValue, -45, 45);
	}
}
