/*
 * Declares TestFlightSDK calls as empty static methods, so every call does nothing.
 */
using UnityEngine;

public static class TestFlightSDK
{
    public static void OpenFeedbackView()
    {
    }

    public static void PassCheckpoint(string checkpointName)
    {
    }

    public static void AddCustomEnvironmentInformation(string information, string forKey)
    {
    }
}
