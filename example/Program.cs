// Plays Unity's part for the game: data folder, game server, picture service, the device's user, the scenes, and
// the player loop in real time with the engine's log on the console. Typed lines play the player's finger and keys
// and the device (README.md names each form). Arguments: [data folder] [--frames N]
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	static readonly ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
	static IEnumerator playing;
	static string line;
	static int gifts;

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

	// Each typed line is played from a frame's start over as many frames as it takes; the next line is taken once
	// it is done, in the same frame.
	static void ApplyTyped()
	{
		while (!Playing() && typed.TryDequeue(out line))
		{
			playing = Play(line.Split('#')[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
		}
	}

	// The line goes on for this frame; false once it is done, or when a number in it does not read.
	static bool Playing()
	{
		try
		{
			return playing != null && playing.MoveNext();
		}
		catch (Exception)
		{
			Console.WriteLine("Not understood: " + line);
			playing = null;
			return false;
		}
	}

	// One typed line as the host and the device play it: the finger, keys, time, the app sent to the back or the
	// front, and the device's answers and incoming requests. Each yield is one frame.
	static IEnumerator Play(string[] words)
	{
		if (words.Length == 0)
		{
			yield break;
		}
		else if (words[0] == "quit")
		{
			Application.Quit();
		}
		else if (words[0] == "key" && words.Length > 1)
		{
			KeyCode key;
			if (Enum.TryParse(words[1], true, out key))
			{
				Input.PressKey(key);
				yield return null;
			}
			else
			{
				Console.WriteLine("No key named " + words[1]);
			}
		}
		else if (words[0] == "wait" && words.Length > 1)
		{
			DateTime end = DateTime.Now.AddSeconds(double.Parse(words[1], CultureInfo.InvariantCulture));
			while (DateTime.Now < end)
			{
				yield return null;
			}
		}
		else if (words[0] == "screen")
		{
			PrintScreen();
		}
		else if (words[0] == "background" || words[0] == "foreground")
		{
			PlayerLoop.Pause(words[0] == "background");
		}
		else if (words[0] == "answer" && words.Length > 1)
		{
			int rating = Array.IndexOf(new string[] { "rate", "later", "never" }, words[1]);
			if (words[1] == "yes" || words[1] == "no")
			{
				NativePlugin.PopupAnswer = words[1] == "yes" ? -1 : -2;
			}
			else if (rating >= 0)
			{
				NativePlugin.RatingAnswer = new string[] { "ios_RatingStarted", "ios_RatingPostponed", "ios_RatingCancelled" }[rating];
			}
			else
			{
				Console.WriteLine("No answer " + words[1]);
			}
		}
		else if (words[0] == "gift" && words.Length > 1)
		{
			string friend = NativePlugin.Friends.Find(f => f.EndsWith(";" + words[1]));
			if (friend == null)
			{
				Console.WriteLine("No friend named " + words[1]);
				yield break;
			}
			string id = "gift" + (++gifts);
			NativePlugin.Requests[id] = "{\"id\":\"" + id + "\",\"from\":{\"id\":\"" + friend.Split(';')[0] + "\",\"name\":\"" + words[1]
				+ "\"},\"data\":\"{ \\\"hearts\\\": \\\"1\\\" }\"}";
		}
		else if (words[0] == "touch")
		{
			// the finger put down at the first point, moved through the others one a frame, then lifted
			Vector3 point = Vector3.zero;
			for (int i = 1; i < words.Length; i++)
			{
				string[] xy = words[i].Split(',');
				point = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
				Input.SetMouse(point, true);
				yield return null;
			}
			Input.SetMouse(point, false);
			yield return null;
		}
		else if (words.Length > 1)
		{
			// a tap or a hold waits for a button that takes it to be up, enabled and where it was a frame before, then
			// puts the finger on it; when the button did not take it (it moved), the finger is lifted and it tries again
			int frames = words[0] == "hold" && words.Length > 2 ? int.Parse(words[2]) : 1;
			DateTime giveUp = DateTime.Now.AddSeconds(10);
			ButtonController seen = null;
			Vector3 seenAt = Vector3.zero;
			while (DateTime.Now < giveUp)
			{
				ButtonController up = Up(words);
				if (up != null && up == seen && Vector3.Distance(up.boundingBox.center, seenAt) < 0.5f)
				{
					Vector3 point = ScreenPoint(Camera.main, up.boundingBox.center);
					Input.SetMouse(point, true);
					yield return null;
					bool taken = up.State == ButtonController.ButtonState.Pressed;
					for (int i = 1; taken && i < frames; i++)
					{
						yield return null;
					}
					Input.SetMouse(point, false);
					yield return null;
					if (taken)
					{
						yield break;
					}
				}
				seen = up;
				seenAt = up != null ? up.boundingBox.center : Vector3.zero;
				yield return null;
			}
			Console.WriteLine("No button up takes " + string.Join(" ", words));
		}
		else
		{
			Console.WriteLine("Not understood: " + line);
		}
	}

	// The button up, enabled and on the screen that a typed line names: by its name for "hold <name> <frames>",
	// else by "<target object> <command> [parameters]".
	static ButtonController Up(string[] words)
	{
		foreach (ButtonController button in UnityEngine.Object.FindObjectsOfType(typeof(ButtonController)))
		{
			if (Up(button) && (words[0] == "hold" ? button.name == words[1] || FullName(button) == words[1] : button.TargetObject != null && button.TargetObject.name == words[0]
				&& button.Command == words[1] && (words.Length < 3 || button.Parameters == words[2])))
			{
				return button;
			}
		}
		return null;
	}

	static bool Up(ButtonController button)
	{
		return button.State == ButtonController.ButtonState.Enabled && button.boundingBox.size.magnitude > 0
			&& OnScreen(ScreenPoint(Camera.main, button.boundingBox.center));
	}

	// What is on the screen now: the texts shown, then the buttons that take a finger as lines to type, with where
	// they are (the debug console's, when it is up, as touches at their places).
	static void PrintScreen()
	{
		Console.WriteLine("-- screen --");
		foreach (tk2dTextMesh text in UnityEngine.Object.FindObjectsOfType(typeof(tk2dTextMesh)))
		{
			if (text.text != "" && text.renderer.enabled && OnScreen(ScreenPoint(Camera.main, text.transform.position)))
			{
				Console.WriteLine(FullName(text) + ": " + text.text);
			}
		}
		foreach (DText text in UnityEngine.Object.FindObjectsOfType(typeof(DText)))
		{
			if (text.text != "" && text.renderer != null && text.renderer.enabled)
			{
				Console.WriteLine(FullName(text) + ": " + text.text);
			}
		}
		foreach (ButtonController button in UnityEngine.Object.FindObjectsOfType(typeof(ButtonController)))
		{
			if (Up(button))
			{
				Console.WriteLine((button.TargetObject != null && button.Command != null ? button.TargetObject.name + " " + button.Command
					+ (!string.IsNullOrEmpty(button.Parameters) ? " " + button.Parameters : "") : "hold " + FullName(button) + " 1")
					+ "   # at " + Point(ScreenPoint(Camera.main, button.boundingBox.center)));
			}
		}
		foreach (DButton button in UnityEngine.Object.FindObjectsOfType(typeof(DButton)))
		{
			BoxCollider box = button.GetComponent<BoxCollider>();
			if (box != null && box.enabled && !button.Disabled)
			{
				DText label = button.GetComponentInChildren<DText>();
				Console.WriteLine("touch " + Point(ScreenPoint(DSys.Instance.camera, box.transform.TransformPoint(box.center))) + "   # "
					+ (label != null ? label.text : button.WasDown != null ? button.WasDown.Method.Name : button.name));
			}
		}
		Console.WriteLine("--");
	}

	static string Point(Vector3 point)
	{
		return Math.Round(point.x) + "," + Math.Round(point.y);
	}

	static string FullName(Component part)
	{
		return part.transform.parent.name + "/" + part.name;
	}

	static bool OnScreen(Vector3 point)
	{
		return point.x >= 0 && point.x <= Screen.width && point.y >= 0 && point.y <= Screen.height;
	}

	// The screen pixel that an orthographic camera shows the world point at.
	public static Vector3 ScreenPoint(Camera camera, Vector3 world)
	{
		Vector3 offset = world - camera.transform.position;
		float pixels = Screen.height / (2 * camera.orthographicSize);
		return new Vector3(offset.x * pixels + Screen.width * 0.5f, offset.y * pixels + Screen.height * 0.5f, 0);
	}
}
