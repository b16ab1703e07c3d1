using System;
using System.IO;
using UnityEngine;

// Test helper: a fresh data folder and an empty engine for each test.
public static class TestWorld
{
	public static string NewDataFolder()
	{
		string root = Path.Combine(Path.GetTempPath(), "kartgame-tests", Guid.NewGuid().ToString("N"));
		PlayerLoop.Reset();
		Application.SetDataFolder(root);
		return Application.persistentDataPath;
	}
}
