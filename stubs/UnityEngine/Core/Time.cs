// Stand-in for the Unity engine's Time (UnityEngine): the frame time that PlayerLoop.Step sets.
namespace UnityEngine
{
	public static class Time
	{
		// The step's time * timeScale; fixedDeltaTime inside FixedUpdate.
		public static float deltaTime { get; internal set; }

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale { get; set; } = 1f;

		// The number of frames stepped.
		public static int frameCount { get; internal set; }

		// Scaled time since the start, for delayed Destroy.
		internal static float time;
	}
}
