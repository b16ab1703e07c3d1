// Plays Unity's part for the game: data folder, game server, picture service, the device's user, the scenes, and
// the player loop in real time with the engine's log on the console. Typed lines are taps and keys:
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
		server.Accounts[1] = new GameServer.Account { Id = 1, FacebookId = "100002", Best = 4200, Seed = 7 };
		server.Accounts[2] = new GameServer.Account { Id = 2, FacebookId = "100003", Best = 1500, Seed = 9 };
		PictureServer pictures = PictureServer.Start("100001", "100002", "100003");
		Start(server, pictures, "100001;Player");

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
		pictures.Stop();
	}

	// The game pointed at the server and the picture service, the device's user (null: nobody signed in) with the
	// friends Ann and Ben, and the splash screen loaded and tapped; the loop then runs it.
	public static void Start(GameServer server, PictureServer pictures, string localUser)
	{
		ServerController.ServerURL = server.Url;
		LBImageAtlas.PictureURL = pictures.Url;
		NativePlugin.LocalUser = localUser;
		NativePlugin.Friends.Add("100002;Ann");
		NativePlugin.Friends.Add("100003;Ben");
		Scenes.Register();
		PlayerLoop.LoadScene("SplashScreen");
		// the splash screen's button sends this when tapped
		Scenes.Tap("SplashScreen", "startGame", null);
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
