// Stand-in for the Unity engine's Screen, SystemInfo and iPhoneGeneration (UnityEngine): a fixed device
// whose screen size the host may change.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 960;

		public static int height { get; set; } = 640;
	}

	public static class SystemInfo
	{
		public static int systemMemorySize
		{
			get { return 1024; }
		}

		public static string deviceModel
		{
			get { return "Stand-in device"; }
		}
	}

	public enum iPhoneGeneration
	{
		Unknown
	}
}
