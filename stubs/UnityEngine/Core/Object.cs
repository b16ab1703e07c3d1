// Stand-in for the Unity engine's Object (UnityEngine): the base of every engine object. A destroyed object
// compares equal to null and is false as a bool. Instantiate, Destroy and the scene-wide Find live here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; } = "";

		static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public static bool operator ==(Object a, Object b)
		{
			return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		// Equal to itself only, and to null once destroyed.
		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other) || (other == null && destroyed);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		// A copy of the original's whole object (or of the original GameObject) with its children, at the root
		// of the scene, named "<name>(Clone)"; returns the copy of the original.
		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			return Instantiate(original, source.transform.position, source.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = Serialization.Clone(source, position, rotation);
			return map[original];
		}

		// At the end of the frame, or t seconds (scaled time) later.
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			PlayerLoop.DestroyLater(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			PlayerLoop.DestroyNow(obj);
		}

		// The object's root GameObject stays when another level is loaded.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.Root.kept = true;
		}

		// Every GameObject or component of that type on active objects in the scene, as an array of that type.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in PlayerLoop.objects)
			{
				if (!go.destroyed && go.active && go.InScene)
				{
					if (type.IsInstanceOfType(go))
					{
						found.Add(go);
					}
					found.AddRange(go.components.FindAll(type.IsInstanceOfType));
				}
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		public static Object[] FindSceneObjectsOfType(Type type)
		{
			return FindObjectsOfType(type);
		}
	}
}
