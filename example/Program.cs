// Plays Unity's part for the game: data folder, game server, the device's user, the scenes, and the player
// loop in real time with the engine's log on the console. Typed lines are taps and keys:
//   <object> <command> [argument]   a button whose TargetObject is <object> and Command is <command>
//   key <KeyCode>                   that key, pressed for one frame
//   quit                            (or the end of input) ends the loop
// Arguments: [data folder] [--frames N]
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	static readonly ConcurrentQueue<string> typed = new ConcurrentQueue<string>();

	public static void Main(string[] args)
	{
		string dataFolder = Path.Combine(Directory.GetCurrentDirectory(), "Data");
		int frames = int.MaxValue;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--frames" && i + 1 < args.Length)
			{
				frames = int.Parse(args[++i]);
			}
			else
			{
				dataFolder = args[i];
			}
		}
		Application.SetDataFolder(dataFolder);

		GameServer server = GameServer.Start();
		ServerController.ServerURL = server.Url;
		NativePlugin.LocalUser = "100001;Player";
		NativePlugin.Friends.Add("100002;Ann");
		NativePlugin.Friends.Add("100003;Ben");
		server.Accounts[1] = new GameServer.Account { Id = 1, FacebookId = "100002", Best = 4200, Seed = 7 };
		server.Accounts[2] = new GameServer.Account { Id = 2, FacebookId = "100003", Best = 1500, Seed = 9 };

		Scenes.Register();
		PlayerLoop.LoadScene("SplashScreen");
		// the splash screen's button sends this when tapped
		Scenes.Tap("SplashScreen", "startGame", null);

		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				typed.Enqueue(line);
			}
			typed.Enqueue("quit");
		});
		reader.IsBackground = true;
		reader.Start();

		PlayerLoop.FrameStarted += ApplyTyped;
		PlayerLoop.Run(frames, 1f / 30f, true);
		server.Stop();
	}

	// one typed line a frame, at its start
	static void ApplyTyped()
	{
		string line;
		if (!typed.TryDequeue(out line))
		{
			return;
		}
		string[] words = line.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}
		if (words[0] == "quit")
		{
			Application.Quit();
		}
		else if (words[0] == "key" && words.Length > 1)
		{
			KeyCode key;
			if (Enum.TryParse(words[1], true, out key))
			{
				Input.PressKey(key);
			}
			else
			{
				Console.WriteLine("No key named " + words[1]);
			}
		}
		else if (words.Length > 1 && !Scenes.Tap(words[0], words[1], words.Length > 2 ? words[2] : null))
		{
			Console.WriteLine("Nothing took the tap " + line);
		}
	}
}
