// Stand-in for the Unity engine's Debug (UnityEngine): messages go to the console and to the Logged event;
// breaks and debug lines do nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		// Each line written, for hosts and tests.
		public static event Action<string> Logged;

		public static void Log(object message)
		{
			Write("", message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message)
		{
			Write("Error: ", message);
		}

		public static void Break()
		{
		}

		public static void DebugBreak()
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir)
		{
		}

		static void Write(string prefix, object message)
		{
			string line = prefix + (message == null ? "Null" : message.ToString());
			Console.Out.WriteLine(line);
			Action<string> logged = Logged;
			if (logged != null)
			{
				logged(line);
			}
		}
	}
}
