// Stand-in for the Unity engine's script serialization (UnityEngine). A script's serialized fields (public
// or [SerializeField], not static, readonly or [NonSerialized], of a type the engine stores) start non-null,
// and Instantiate copies them, pointing references to the original's objects at their copies. The engine
// components of this stand-in have all their fields copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Serialization
	{
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// The serialized fields of a component or a script's [Serializable] class; with all, every field
		// declared in this stand-in's own classes too.
		static IEnumerable<FieldInfo> Fields(Type type, bool all)
		{
			for (Type t = type; t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((all && t.Assembly == typeof(Component).Assembly)
						|| (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Stored(f.FieldType)))
					{
						yield return f;
					}
				}
			}
		}

		static bool Stored(Type type)
		{
			return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsArray || IsList(type) || IsScriptClass(type);
		}

		static bool IsList(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		}

		// A [Serializable] class of the scripts.
		static bool IsScriptClass(Type type)
		{
			return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !typeof(Object).IsAssignableFrom(type)
				&& !type.IsArray && (type.Namespace == null || !type.Namespace.StartsWith("System"));
		}

		// Null arrays, lists and strings of a script's fields become empty, null [Serializable] classes new.
		internal static void SetDefaults(object target)
		{
			if (target is Component && !(target is MonoBehaviour))
			{
				return;
			}
			foreach (FieldInfo f in Fields(target.GetType(), false))
			{
				Type type = f.FieldType;
				if (f.GetValue(target) != null || (type.IsArray && type.GetArrayRank() != 1))
				{
					continue;
				}
				if (type.IsArray)
				{
					f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
				}
				else if (type == typeof(string))
				{
					f.SetValue(target, "");
				}
				else if ((IsList(type) || IsScriptClass(type)) && type.GetConstructor(Type.EmptyTypes) != null && type != target.GetType())
				{
					object value = Activator.CreateInstance(type);
					f.SetValue(target, value);
					SetDefaults(value);
				}
			}
		}

		// Copies the hierarchy under source (GameObjects, their components and fields) to a new root object
		// at that place; the clones' components then get OnAdded and Awake. Maps each original to its copy.
		internal static Dictionary<Object, Object> Clone(GameObject source, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(source, null, map);
			root.name = source.name + "(Clone)";
			root.transform.position = position;
			root.transform.rotation = rotation;
			List<Component> added = new List<Component>();
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					foreach (FieldInfo f in Fields(pair.Key.GetType(), true))
					{
						f.SetValue(pair.Value, Copy(f.GetValue(pair.Key), map));
					}
					added.Add((Component)pair.Value);
				}
			}
			foreach (Component c in added)
			{
				c.OnAdded();
			}
			foreach (Component c in added)
			{
				PlayerLoop.Wake(c);
			}
			return map;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelf = source.activeSelf;
			map[source] = go;
			Transform from = source.transform, to = go.transform;
			map[from] = to;
			to.SetParent(parent);
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			foreach (Component c in source.components)
			{
				if (!(c is Transform))
				{
					map[c] = go.Attach(c.GetType());
				}
			}
			foreach (Transform child in from)
			{
				CloneTree(child.gameObject, to, map);
			}
			return go;
		}

		// The value for the copy: the copy of an object of the hierarchy, else the same object; new arrays,
		// lists and [Serializable] class instances with their items copied likewise.
		static object Copy(object value, Dictionary<Object, Object> map)
		{
			if (value is Object)
			{
				Object copy;
				return map.TryGetValue((Object)value, out copy) ? copy : value;
			}
			if (value is Array && ((Array)value).Rank == 1)
			{
				Array array = (Array)((Array)value).Clone();
				for (int i = 0; i < array.Length; i++)
				{
					array.SetValue(Copy(array.GetValue(i), map), i);
				}
				return array;
			}
			if (value != null && IsList(value.GetType()))
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
				{
					list.Add(Copy(item, map));
				}
				return list;
			}
			if (value != null && IsScriptClass(value.GetType()))
			{
				object copy = memberwiseClone.Invoke(value, null);
				foreach (FieldInfo f in Fields(value.GetType(), true))
				{
					f.SetValue(copy, Copy(f.GetValue(value), map));
				}
				return copy;
			}
			return value;
		}
	}
}
