using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;

// Test helper: each test starts as a fresh launch of the program: a new data folder, an empty engine, the game's
// static state as a new process has it, and the example's scenes, server stand-in and signed-in device user.
public static class TestWorld
{
	public static GameServer Server;
	public static PictureServer Pictures;
	public static readonly List<string> Log = new List<string>();

	static TestWorld()
	{
		Debug.Logged += line => Log.Add(line);
		TakeStatics(typeof(Game).Assembly.GetTypes());
		TakeStatics(new Type[] { typeof(NativePlugin), typeof(TapjoyPlugin), typeof(Everyplay) });
	}

	public static string NewDataFolder()
	{
		string root = Path.Combine(Path.GetTempPath(), "kartgame-tests", Guid.NewGuid().ToString("N"));
		PlayerLoop.Reset();
		ResetStatics();
		Log.Clear();
		Application.SetDataFolder(root);
		return Application.persistentDataPath;
	}

	// The example's start: the splash screen's tap loads protoSandbox, which runs until the menu is up and, with a
	// device user signed in (null: nobody is), until the leaderboard has signed in and shows its list, or shows that
	// there is no connection. The server stand-in may be one a test has filled with accounts, the picture service one
	// that has pictures (by default it has none). Data saved before in this data folder is kept.
	public static void StartSandbox(string localUser = "100001;Player", GameServer server = null, PictureServer pictures = null)
	{
		if (Server != null)
		{
			Server.Stop();
			Pictures.Stop();
		}
		Server = server != null ? server : GameServer.Start();
		Pictures = pictures != null ? pictures : PictureServer.Start();
		Program.Start(Server, Pictures, localUser);
		Step(20);
		if (localUser != null)
		{
			StepUntil(() => Leaderboard.instance.list.Count > 0 || Leaderboard.instance.status.status == LBStatusIndicator.Status.NoConnection, 300);
		}
	}

	// What the server stand-in has received so far, in order; its thread adds to the list.
	public static byte[][] Received()
	{
		lock (Server)
		{
			return Server.Requests.ToArray();
		}
	}

	public static void Step(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			PlayerLoop.Step(1f / 30f);
		}
	}

	// Steps until the condition holds, leaving the server stand-in time to answer between frames; false when it
	// still does not hold after the frames given.
	public static bool StepUntil(Func<bool> condition, int frames)
	{
		for (int i = 0; i < frames && !condition(); i++)
		{
			Thread.Sleep(5);
			PlayerLoop.Step(1f / 30f);
		}
		return condition();
	}

	public static void Tap(string target, string command, string parameters = null)
	{
		if (!Scenes.Tap(target, command, parameters))
		{
			throw new InvalidOperationException("nothing took the tap " + target + " " + command);
		}
		Step(1);
	}

	// A press on a button that carries no command (its work is in its click handler), as the button does on release.
	public static void Press(ButtonController button)
	{
		if (button.State != ButtonController.ButtonState.Enabled)
		{
			throw new InvalidOperationException(button.name + " takes no press");
		}
		button.OnClicked(button);
		Step(1);
	}

	// A new process starts with every static field at its initial value: the values are taken once, before any
	// test runs, and each test gets them back (collections as new copies of what they held then).
	static readonly List<KeyValuePair<FieldInfo, object>> initialStatics = new List<KeyValuePair<FieldInfo, object>>();

	static void TakeStatics(Type[] types)
	{
		foreach (Type type in types)
		{
			if (type.IsGenericTypeDefinition || type.IsEnum || type.IsInterface)
			{
				continue;
			}
			RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!field.IsLiteral && !field.IsInitOnly)
				{
					initialStatics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
				}
			}
		}
	}

	static void ResetStatics()
	{
		foreach (KeyValuePair<FieldInfo, object> initial in initialStatics)
		{
			initial.Key.SetValue(null, Copy(initial.Value));
		}
	}

	static object Copy(object value)
	{
		if (value is Array)
		{
			return ((Array)value).Clone();
		}
		if (value is IList || value is IDictionary)
		{
			return Activator.CreateInstance(value.GetType(), value);
		}
		return value;
	}
}
