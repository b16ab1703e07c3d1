// Stand-in for the Unity engine's GameObject (UnityEngine): a named object with a Transform and components,
// a tag, a layer and its own active flag (as in the old engine, each object has its own: an inactive
// object gets no messages and is not found). Prefabs are GameObjects marked with PlayerLoop.MakePrefab.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		// A prefab (kept out of the scene) / kept when another level is loaded.
		internal bool prefab, kept;

		public GameObject(string name)
		{
			this.name = name;
			PlayerLoop.objects.Add(this);
			Attach(typeof(Transform));
		}

		public string tag { get; set; } = "Untagged";

		public int layer { get; set; }

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		// Components added to an inactive object get Awake when it becomes active.
		public bool active
		{
			get { return activeSelf; }
			set
			{
				activeSelf = value;
				foreach (Component c in components.ToArray())
				{
					PlayerLoop.Wake(c);
				}
			}
		}

		internal GameObject Root
		{
			get
			{
				Transform t = transform;
				while (t.parent != null)
				{
					t = t.parent;
				}
				return t.gameObject;
			}
		}

		// Not part of a prefab.
		internal bool InScene
		{
			get { return !Root.prefab; }
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform)
			{
				child.gameObject.SetActiveRecursively(state);
			}
		}

		public static GameObject Find(string name)
		{
			return PlayerLoop.objects.Find(go => !go.destroyed && go.active && go.InScene && go.name == name);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return PlayerLoop.objects.Find(go => !go.destroyed && go.active && go.InScene && go.tag == tag);
		}

		// Adds the components that the type requires (RequireComponent) and are missing, then the component
		// itself; it gets Awake at once when the object is active and in the scene (during a scene build,
		// when the build ends).
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type type in required.types)
				{
					if (GetComponent(type) == null)
					{
						AddComponent(type);
					}
				}
			}
			Component c = Attach(componentType);
			Serialization.SetDefaults(c);
			c.OnAdded();
			PlayerLoop.Wake(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// The class is looked up by name in the loaded assemblies, also in this namespace.
		public Component AddComponent(string className)
		{
			foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(className) ?? assembly.GetType("UnityEngine." + className);
				if (type != null)
				{
					return AddComponent(type);
				}
			}
			throw new ArgumentException("No component class named " + className);
		}

		// A new component of that type without defaults, hook or Awake.
		internal Component Attach(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			MonoBehaviour behaviour = c as MonoBehaviour;
			if (behaviour != null)
			{
				PlayerLoop.behaviours.Add(behaviour);
			}
			return c;
		}

		public Component GetComponent(Type type)
		{
			return components.Find(type.IsInstanceOfType);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		internal T[] GetComponents<T>()
		{
			return components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
		}

		// On this object and its active descendants, depth first.
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(transform, found, true);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, List<T> found, bool self)
		{
			if (self || t.gameObject.active)
			{
				found.AddRange(t.gameObject.GetComponents<T>());
			}
			foreach (Transform child in t)
			{
				Collect(child, found, false);
			}
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver, false);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver, true);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			SendMessage(methodName, value, options, true);
		}

		// Calls the method on every MonoBehaviour of an active object that has one.
		internal void SendMessage(string methodName, object value, SendMessageOptions options, bool withValue)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (activeSelf && !c.destroyed && c is MonoBehaviour)
				{
					received |= Messages.Send(c, methodName, value, withValue);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}
}
