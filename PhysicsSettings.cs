/*
 * Holds tuning values for physics and control, and makes them available through the static Current
 * once Start runs.
 */
using UnityEngine;

public class PhysicsSettings : MonoBehaviour {
	public float Gravity;
	public float ControlSensitivity;
	public float beaverMassAfterCrash = 1;
	public enum multiplierType {Linear, PowerOfTwo};
	public multiplierType constantPushMultiplierFunction;
	public float constantPushMultiplier = 1;

	/// <summary>
	/// Scales d linearly or by squaring it, multiplies by constantPushMultiplier, and caps the
	/// result at constantPushMaxForce: with PowerOfTwo, a multiplier of 1 and a cap of 10, d 3
	/// gives 9 and d 4 gives 10.
	/// </summary>
	public static float GetCurrentPushForce(float d)
	{
		d = Current.constantPushMultiplierFunction==multiplierType.Linear ? d : (
			Current.constantPushMultiplierFunction==multiplierType.PowerOfTwo ? d*d : 
			d);
		return Mathf.Min(d * Current.constantPushMultiplier, Current.constantPushMaxForce);
	}

	public float constantPushMaxForce = 10;

	public float accelerationTimeAfterSpawn = 3;
	public float accelerationForceAfterSpawn = 1000;

	public float revivePowerupAcceleration;
	public Vector2 bombPowerupForce;

	public static PhysicsSettings Current { get; private set; }
	void Start () {
		Current = this;
	}
	

	void Update () {
	
	}
}
