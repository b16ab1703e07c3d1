// Stand-in for the Unity engine's Rigidbody, RigidbodyConstraints, Joint and HingeJoint (UnityEngine):
// stored values only, no motion is simulated.
namespace UnityEngine
{
	[System.Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 centerOfMass { get; set; }
		public float drag { get; set; }
		public RigidbodyConstraints constraints { get; set; }

		// A force acts for one fixed step on a unit mass: velocity += force * fixedDeltaTime. The body
		// is not moved and no torque is kept.
		public void AddForce(Vector3 force)
		{
			velocity = velocity + force * Time.fixedDeltaTime;
		}

		public void AddForce(float x, float y, float z)
		{
			AddForce(new Vector3(x, y, z));
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			AddForce(force);
		}
	}

	// Joints never break: the break limits are stored values.
	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
		public float breakForce { get; set; } = float.PositiveInfinity;
		public float breakTorque { get; set; } = float.PositiveInfinity;
	}

	public class HingeJoint : Joint
	{
	}
}
