// Stand-in for the Unity engine's Input and KeyCode (UnityEngine): the key presses and the mouse (button 0)
// that the host sets; each frame takes the state set before it.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static Vector3 hostPosition;
		static bool hostButton, held, wasHeld;

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && held;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && held && !wasHeld;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && !held && wasHeld;
		}

		// Host: the key is down during the next frame.
		public static void PressKey(KeyCode key)
		{
			pressed.Add(key);
		}

		// Host: the mouse position in screen pixels and whether button 0 is held, from the next frame on.
		public static void SetMouse(Vector3 screenPosition, bool buttonDown)
		{
			hostPosition = screenPosition;
			hostButton = buttonDown;
		}

		internal static void NextFrame()
		{
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
			wasHeld = held;
			held = hostButton;
			mousePosition = hostPosition;
		}

		internal static void Reset()
		{
			pressed.Clear();
			SetMouse(Vector3.zero, false);
			NextFrame();
			NextFrame();
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}
}
