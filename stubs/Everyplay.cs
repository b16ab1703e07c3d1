// Stand-in for the Everyplay SDK's Everyplay (gameplay recording and replay): this device has no
// recorder, so IsSupported is false; the recording calls only keep whether a recording is running.
public class Everyplay
{
	static readonly Everyplay sharedInstance = new Everyplay();

	bool recording;

	public static Everyplay SharedInstance
	{
		get { return sharedInstance; }
	}

	public bool IsSupported()
	{
		return false;
	}

	public bool IsRecording()
	{
		return recording;
	}

	public void StartRecording()
	{
		recording = true;
	}

	public void StopRecording()
	{
		recording = false;
	}

	public void PauseRecording()
	{
	}

	public void ResumeRecording()
	{
	}

	public void PlayLastRecording()
	{
	}

	public void SetMetadata(string key, object value)
	{
	}
}
