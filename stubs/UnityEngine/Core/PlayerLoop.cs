// Stand-in for the Unity engine's player loop (UnityEngine), driven by the host. The host registers scenes
// (builders in code), loads one and steps frames; here live the object registry, the engine messages of a
// frame, delayed destruction and level loading.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		// Every GameObject and MonoBehaviour in creation order (destroyed ones until the frame ends).
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Component> deferredAwakes = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static bool building;
		static int pendingLevel = -1;

		// Application.Quit was called.
		public static bool QuitRequested { get; private set; }

		// Raised first in each frame.
		public static event Action FrameStarted;

		// A scene that Application.LoadLevel loads by name, or by index in the order of registration.
		// Registering a name again replaces its builder.
		public static void RegisterScene(string name, Action build)
		{
			int index = scenes.FindIndex(s => s.Key == name);
			KeyValuePair<string, Action> scene = new KeyValuePair<string, Action>(name, build);
			if (index < 0)
			{
				scenes.Add(scene);
			}
			else
			{
				scenes[index] = scene;
			}
		}

		// Loads the scene at once: every scene object not kept by DontDestroyOnLoad is destroyed, the builder
		// runs, then the built objects get Awake in creation order.
		public static void LoadScene(string name)
		{
			Load(SceneIndex(name));
		}

		// Marks a root GameObject (and so everything under it) as a prefab: kept out of the scene (no
		// messages, not found, kept when a level loads) and copied into it by Instantiate. Mark it before
		// adding components, or inside a scene builder, so that they get no Awake.
		public static GameObject MakePrefab(GameObject root)
		{
			root.prefab = true;
			return root;
		}

		// One frame: FrameStarted, input, Start for the new behaviours, FixedUpdate (once, Time.deltaTime being
		// Time.fixedDeltaTime; not while timeScale is 0), Update, LateUpdate, then Destroy and LoadLevel.
		public static void Step(float deltaTime)
		{
			Action frameStarted = FrameStarted;
			if (frameStarted != null)
			{
				frameStarted();
			}
			Input.NextFrame();
			Time.frameCount++;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (Ready(b) && !b.started)
				{
					b.started = true;
					Messages.Send(b, "Start", null, false);
				}
			}
			if (Time.timeScale > 0f)
			{
				float frameTime = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Time.deltaTime = frameTime;
			}
			Broadcast("Update");
			Broadcast("LateUpdate");
			EndFrame();
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				Load(level);
			}
		}

		// Steps until Application.Quit or maxFrames frames; in real time, each frame lasts deltaTime.
		public static void Run(int maxFrames, float deltaTime, bool realTime)
		{
			for (int frame = 0; frame < maxFrames && !QuitRequested; frame++)
			{
				Step(deltaTime);
				if (realTime)
				{
					Thread.Sleep(TimeSpan.FromSeconds(deltaTime));
				}
			}
		}

		// Sends OnApplicationPause(paused) to every behaviour.
		public static void Pause(bool paused)
		{
			SendToAll("OnApplicationPause", paused, true);
		}

		// Destroys every object, prefabs and kept ones too, and clears the pending work, the time, the input
		// and the quit request. The registered scenes stay.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			destroys.Clear();
			deferredAwakes.Clear();
			EndFrame();
			pendingLevel = -1;
			building = false;
			QuitRequested = false;
			Time.timeScale = 1f;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Input.Reset();
		}

		internal static int SceneIndex(string name)
		{
			int index = scenes.FindIndex(s => s.Key == name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it was not registered.");
			}
			return index;
		}

		internal static void RequestLoad(int index)
		{
			if (index >= 0)
			{
				pendingLevel = index;
			}
		}

		static void Load(int index)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null && !go.prefab && !go.kept)
				{
					DestroyNow(go);
				}
			}
			Application.loadedLevel = index;
			building = true;
			try
			{
				scenes[index].Value();
			}
			finally
			{
				building = false;
			}
			Component[] built = deferredAwakes.ToArray();
			deferredAwakes.Clear();
			foreach (Component c in built)
			{
				Wake(c);
			}
		}

		internal static void Quit()
		{
			if (!QuitRequested)
			{
				QuitRequested = true;
				SendToAll("OnApplicationQuit", null, false);
			}
		}

		// To every behaviour of the scene that got Awake, enabled or not.
		static void SendToAll(string message, object value, bool withValue)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.awoken && !b.destroyed && b.gameObject.InScene)
				{
					Messages.Send(b, message, value, withValue);
				}
			}
		}

		// An enabled behaviour of an active scene object that got Awake.
		static bool Ready(MonoBehaviour b)
		{
			return b.awoken && !b.destroyed && b.enabled && b.gameObject.active && b.gameObject.InScene;
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (Ready(b) && b.started)
				{
					Messages.Send(b, message, null, false);
				}
			}
		}

		// Awake for a component of an active scene object that has not had it (during a scene build, later).
		internal static void Wake(Component c)
		{
			if (c.awoken || c.destroyed || !c.gameObject.active || !c.gameObject.InScene)
			{
				return;
			}
			if (building)
			{
				deferredAwakes.Add(c);
				return;
			}
			c.awoken = true;
			if (c is MonoBehaviour)
			{
				Messages.Send(c, "Awake", null, false);
			}
		}

		internal static void DestroyLater(Object obj, float delay)
		{
			destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		// A GameObject goes with its children and components; a component gets OnDestroy if it had Awake.
		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				foreach (Transform child in go.transform)
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.components.ToArray())
				{
					DestroyNow(c);
				}
				go.transform.SetParent(null);
			}
			else if (component != null)
			{
				if (component.awoken && component is MonoBehaviour)
				{
					Messages.Send(component, "OnDestroy", null, false);
				}
				if (!(component is Transform))
				{
					component.gameObject.components.Remove(component);
				}
			}
			obj.destroyed = true;
		}

		// Destroys what is due (also what that destruction asks for) and drops destroyed objects.
		static void EndFrame()
		{
			List<KeyValuePair<Object, float>> due;
			while ((due = destroys.FindAll(d => d.Value <= Time.time)).Count > 0)
			{
				destroys.RemoveAll(d => d.Value <= Time.time);
				foreach (KeyValuePair<Object, float> d in due)
				{
					DestroyNow(d.Key);
				}
			}
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}
	}
}
