// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (UnityEngine): parts of a
// GameObject, made only by GameObject.AddComponent; the shortcuts of the old engine (camera, collider,
// renderer, rigidbody) look up the component of that type.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		// Awake was called / Start was called.
		internal bool awoken, started;

		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		// Called right after the component is added to its object (also in a clone, after its fields are copied).
		internal virtual void OnAdded()
		{
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		// The component whose class has that name.
		public Component GetComponent(string type)
		{
			return gameObject.components.Find(c => c.GetType().Name == type);
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObject.GetComponentsInChildren<T>();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return Array.FindAll(GetComponentsInChildren<Component>(), type.IsInstanceOfType);
		}

		public void SendMessage(string methodName)
		{
			gameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			gameObject.SendMessage(methodName, null, options, false);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	// Gets the engine's messages (Awake, Start, Update, ...) by name, private ones and inherited ones included.
	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; } = true;
	}
}
