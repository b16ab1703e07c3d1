/*
 * Static logging switches around Unity's Debug log; each method writes, at info, warning or error
 * level, only when both enabled and logToUnity are true.
 */
using UnityEngine;

public class DLog
{
    public static bool enabled = true;
    public static bool logToUnity = true;
    public static bool logToConsole = true;

    public static void Log(string log)
    {
        if (enabled && logToUnity)
        {
            Debug.Log(log);
        }
    }
    public static void LogW(string log)
    {
        if (enabled && logToUnity)
        {
            Debug.LogWarning(log);
        }
    }
    public static void LogE(string log)
    {
        if (enabled && logToUnity)
        {
            Debug.LogError(log);
        }
    }
}
