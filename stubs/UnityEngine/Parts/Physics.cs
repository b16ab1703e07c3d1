// Stand-in for the Unity engine's Physics and RaycastHit (UnityEngine): rays against the enabled
// BoxColliders of active scene objects, honouring layer masks and distance; nothing else collides and
// nothing is simulated (gravity and solverIterationCount are stored values).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		// Every layer but the second ("Ignore Raycast"), as the engine does when no mask is given.
		const int DefaultRaycastLayers = ~(1 << 2);

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		public static int solverIterationCount { get; set; } = 6;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return Cast(ray.origin, ray.direction, Mathf.Infinity, DefaultRaycastLayers).ToArray();
		}

		// Collisions are not simulated, so there is nothing to ignore.
		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
		}

		// Hits nearest first. Each box is tested in its collider's local space, where it is axis
		// aligned; the mapping is affine, so the ray parameter there is the world distance.
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			direction = direction.normalized;
			foreach (BoxCollider box in (BoxCollider[])Object.FindObjectsOfType(typeof(BoxCollider)))
			{
				if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0)
				{
					continue;
				}
				float distance;
				if (box.Intersect(origin, direction, out distance) && distance <= maxDistance)
				{
					hits.Add(new RaycastHit { collider = box, point = origin + direction * distance, distance = distance });
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}
	}
}
