/*
 * Wraps the Everyplay recording SDK in static calls that act only when the SDK reports support and
 * the disabled flag is clear. StartRec, PauseRec, ResumeRec and StopRec keep a recording flag, so
 * stop, pause and resume do nothing outside a recording. Thumbnails are made in two steps:
 * thumbnailCreated stores the source path, resize writes a scaled copy through IOSManager, and
 * thumbnailResizeDone passes that path to the callbacks that GetThumbnailPath queued.
 */
using System;
using System.Linq;
using UnityEngine;
public class EveryplayManager : MonoBehaviour
{
	public static bool disabled = false;
	private static bool recording = false;
	private static string thumbnailPath;
	private static bool thumbnailResized = false;
	private static int pauseCount = 0;
	
	private static bool init = false;
	private static bool delayResize = true;
	
	private static string originalPath;
	/// <summary>
	/// The init guard makes repeated calls from Start and IsEnabled run the body only once.
	/// </summary>
	public static void Init ()
	{
		if (init) return;
		init = true;
		disabled = true;
		Logger.Log("Everyplay initialized (enabled=" + IsEnabled + ")");
	}
	private void Start ()
	{
		Init();
	}
	public static bool IsEnabled {
		get {
			Init();
			return Everyplay.SharedInstance.IsSupported() && !disabled;
		}
	}
	private static System.Action<string> thumbnailReady;
	private static void thumbnailCreated(string path)
	{
		Logger.Log("Thumbnail created:" + path);
		originalPath = path;
		thumbnailResized = false;
		if (!delayResize) resize();
	}
	private static void thumbnailResizeDone(bool success)
	{
		if (success) {
			Logger.Log("Thumbnail resized");
			thumbnailResized = true;
			if (thumbnailReady != null) {
				thumbnailReady(thumbnailPath);
				thumbnailReady = null;
			}
		}
	}
	/// <summary>
	/// Clearing originalPath after the request means a second call does nothing until a new source
	/// path is stored.
	/// </summary>
	private static void resize()
	{
		Logger.Log("Resizing thumbnail");
		if (originalPath != null) {
			// For a data path of /x/Game.app/Data this leaves /x/Game.app, the next line cuts it
			// to /x, and the result is /x/tmp.
			string thumbDir = Application.dataPath.Substring(0, Application.dataPath.Length - 5); // Remove 'assets' or 'data' from path
			thumbDir = thumbDir.Substring(0, thumbDir.LastIndexOf('/')); // Up one level to [appname].app
			thumbDir += "/tmp"; // Path where Everyplay stores thumbnails

			thumbnailPath = thumbDir + "/everyplay_thumbnail.png";
			// The result arrives asynchronously in thumbnailResizeDone; if it reports failure, no
			// queued callback is invoked.
			IOSManager.ResizeImage("file://" + originalPath, thumbnailPath, 200, 0, 0, thumbnailResizeDone);
			originalPath = null;
		}
	}
	/// <summary>
	/// Answers at once when a resized thumbnail exists; otherwise the callback joins the pending
	/// multicast delegate, which fires and is cleared on the next successful resize.
	/// </summary>
	public static void GetThumbnailPath(System.Action<string> callback)
	{
		Logger.Log("Requesting Everyplay thumbnail");
		if (thumbnailResized) {
			callback(thumbnailPath);
		} else {
			thumbnailReady += callback;
			if (delayResize) {
				resize();
			}
		}
	}
	public static void StartRec()
	{
		if (IsEnabled)
		{
			Logger.Log("Start Everyplay");
			if (recording)
			{
				Everyplay.SharedInstance.StopRecording();
			}
			// Resetting the thumbnail state stops a later GetThumbnailPath from returning the
			// previous recording's image.
			thumbnailPath = null;
			thumbnailResized = false;
			originalPath = null;
			pauseCount = 0;
			recording = true;
			Everyplay.SharedInstance.StartRecording();
		}
	}
	public static void StopRec()
	{
		if (IsEnabled && recording) {
			Logger.Log("Stop Everyplay");
			Everyplay.SharedInstance.StopRecording();
			recording = false;
		}
	}
	public static void PauseRec()
	{
		if (IsEnabled && recording)
		{
			Logger.Log("Pause Everyplay");
			Everyplay.SharedInstance.PauseRecording();
		}
	}
	public static void ResumeRec()
	{
		if (IsEnabled && recording)
		{
			Logger.Log("Resume Everyplay");
			Everyplay.SharedInstance.ResumeRecording();
			pauseCount++;
		}
	}
	
	public delegate void OnReplayStartedDelegate();
	public static OnReplayStartedDelegate OnReplayStarted;
	
	public static void ShowLastRec()
	{
		// Playback is skipped while the SDK itself is recording, and OnReplayStarted fires only
		// after playback is requested.
		if (IsEnabled && !Everyplay.SharedInstance.IsRecording ())
		{
			Logger.Log("Show last Everyplay recording");
			Everyplay.SharedInstance.PlayLastRecording();
			if (OnReplayStarted != null) OnReplayStarted();
		}
	}
	public static void SetMetadata (int score)
	{
		if (IsEnabled) {
			Logger.Log("Setting Everyplay metadata");
			Everyplay.SharedInstance.SetMetadata("score", score);
		}
	}
}
