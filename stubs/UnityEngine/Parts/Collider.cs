// Stand-in for the Unity engine's colliders (UnityEngine): Collider, BoxCollider, WheelCollider,
// Collision and PhysicMaterial. Only BoxCollider boxes are hit by Physics rays; contacts, triggers
// and wheels are not simulated (their values are stored).
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public PhysicMaterial sharedMaterial { get; set; }

		// World-space bounds; a collider without a box is a point at its position.
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		// The Rigidbody on this object or the nearest parent that has one.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		// The box in the object's local space.
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// Set once the box has been sized, so a clone keeps the box it was copied with.
		bool sized;

		// Added beside a MeshFilter with a mesh, the box fits the mesh bounds; otherwise it is a unit box.
		internal override void OnAdded()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			if (!sized && filter != null && filter.sharedMesh != null)
			{
				center = filter.sharedMesh.bounds.center;
				size = filter.sharedMesh.bounds.size;
			}
			sized = true;
		}

		// The world axis-aligned box around the eight transformed corners.
		public override Bounds bounds
		{
			get
			{
				float[] min = { float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity };
				float[] max = { float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity };
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = transform.TransformPoint(center + new Vector3(
						((i & 1) == 0 ? -0.5f : 0.5f) * size.x, ((i & 2) == 0 ? -0.5f : 0.5f) * size.y, ((i & 4) == 0 ? -0.5f : 0.5f) * size.z));
					float[] c = { corner.x, corner.y, corner.z };
					for (int k = 0; k < 3; k++)
					{
						min[k] = Math.Min(min[k], c[k]);
						max[k] = Math.Max(max[k], c[k]);
					}
				}
				return new Bounds(new Vector3((min[0] + max[0]) * 0.5f, (min[1] + max[1]) * 0.5f, (min[2] + max[2]) * 0.5f),
					new Vector3(max[0] - min[0], max[1] - min[1], max[2] - min[2]));
			}
		}

		// Slab test in local space (position, rotation and scale undone), where the box is axis aligned.
		// The ray parameter is the world distance along the unit direction. A ray that starts inside
		// the box does not hit it, as in the engine.
		internal bool Intersect(Vector3 origin, Vector3 direction, out float distance)
		{
			Vector3 o = transform.InverseTransformPoint(origin);
			Vector3 d = transform.InverseTransformPoint(origin + direction) - o;
			float[] from = { o.x, o.y, o.z }, step = { d.x, d.y, d.z }, mid = { center.x, center.y, center.z };
			float[] half = { Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f, Math.Abs(size.z) * 0.5f };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int k = 0; k < 3; k++)
			{
				if (step[k] == 0f)
				{
					if (Math.Abs(from[k] - mid[k]) > half[k])
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				float t1 = (mid[k] - half[k] - from[k]) / step[k], t2 = (mid[k] + half[k] - from[k]) / step[k];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near >= 0f && near <= far;
		}
	}

	// Wheel contact is not simulated: rpm stays 0.
	public class WheelCollider : Collider
	{
		public float radius { get; set; }
		public float suspensionDistance { get; set; }
		public float brakeTorque { get; set; }
		public float rpm { get; }
	}

	// The other party of a contact; set by whoever reports the contact.
	public class Collision
	{
		public GameObject gameObject { get; set; }
	}

	public class PhysicMaterial : Object
	{
	}
}
