/*
 * Swings a tail out to flapAngle and back when Flap is called. Each frame the rotation eases
 * toward the target, e.g. with flapSpeed 0.5 it goes 25, 37.5, 43.75 toward 50. Within 0.5 degrees
 * of the target, the target resets to 0 so the tail returns.
 */
using UnityEngine;

public class Tail : MonoBehaviour {
	Ragdoll owner;
	
	float rotation;
	public float targetRotation;
	public float flapSpeed = 0.5f;
	public float flapAngle = 50f;
	
	// Use this for initialization
	void Start ()
	{
		// Expects the Ragdoll on the grandparent and registers itself there.
		owner = transform.parent.parent.GetComponent<Ragdoll>();
		owner.tail = this;
	}
	
	// Update is called once per frame
	void Update ()
	{
		rotation = Mathf.Lerp(rotation, targetRotation, flapSpeed);
		transform.localRotation = Quaternion.Euler(0f, 0f, -50f+rotation);
		
		if (targetRotation != 0 && Mathf.Abs(rotation - targetRotation) < 0.5f)
		{
			targetRotation = 0;
		}
	}
	
	public void Flap()
	{
		// Ignored while a flap is still moving out.
		if (targetRotation == 0)
			targetRotation = flapAngle;
	}
}
