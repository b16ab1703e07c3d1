// Stand-in for the Unity engine's Application and RuntimePlatform (UnityEngine): an Android player whose
// data folders lie under a root that the host sets, and whose levels are the scenes the host registered
// with PlayerLoop.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string root;

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static string dataPath
		{
			get { return Folder("data"); }
		}

		public static string persistentDataPath
		{
			get { return Folder("persistent"); }
		}

		public static string temporaryCachePath
		{
			get { return Folder("cache"); }
		}

		// The index of the scene loaded last.
		public static int loadedLevel { get; internal set; }

		// Host: the data folders become root/data, root/persistent and root/cache (created here).
		// Until this is called the root is a "Data" folder under the current directory.
		public static void SetDataFolder(string root)
		{
			Application.root = Path.GetFullPath(root);
			foreach (string name in new string[] { "data", "persistent", "cache" })
			{
				Directory.CreateDirectory(Path.Combine(Application.root, name));
			}
		}

		static string Folder(string name)
		{
			if (root == null)
			{
				SetDataFolder("Data");
			}
			return Path.Combine(root, name);
		}

		// The level is loaded at the end of the frame.
		public static void LoadLevel(string name)
		{
			PlayerLoop.RequestLoad(PlayerLoop.SceneIndex(name));
		}

		public static void LoadLevel(int index)
		{
			PlayerLoop.RequestLoad(index);
		}

		// Sends OnApplicationQuit and ends the host's loop.
		public static void Quit()
		{
			PlayerLoop.Quit();
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		OSXWebPlayer,
		OSXDashboardPlayer,
		WindowsWebPlayer,
		WindowsEditor,
		IPhonePlayer,
		Android,
		NaCl,
		LinuxPlayer,
		FlashPlayer
	}
}
