using UnityEngine;

// general logging class. Logs can be written in this class instead of in 
// UnityEngine.Debug class, so the developer can disable all logging from code.
public class Logger
{
	public static bool isLogging = false;
	
	public static void LogAlways(object msg)
	{
		UnityEngine.Debug.Log(msg);
	}

	public static void Log(object msg)
	{
		if(isLogging)
			UnityEngine.Debug.Log(msg);
	}

	public static void LogError(object msg)
	{
		if(isLogging)
			UnityEngine.Debug.LogError(msg);
	}

	public static void LogWarning(object msg)
	{
		if(isLogging)
			UnityEngine.Debug.LogWarning(msg);
	}

	public static void Break()
	{
		if(isLogging)
			UnityEngine.Debug.Break();
	}

	public static void DebugBreak()
	{
		if(isLogging)
			UnityEngine.Debug.DebugBreak();
	}

	public static void DrawLine(Vector3 start, Vector3 end)
	{
		if(isLogging)
			UnityEngine.Debug.DrawLine(start, end);
	}

	public static void Draw(Vector3 start, Vector3 dir)
	{
		if(isLogging)
			UnityEngine.Debug.DrawRay(start, dir);
	}
}
