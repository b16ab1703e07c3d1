/*
 * Chooses a target frame rate and physics solver iteration count for the device and applies them
 * to the sibling ResolutionOverride and to Physics. Start applies the iOS tables for
 * currentDeviceGen. On Android it then replaces them with a tier picked from system memory, which
 * Update reapplies every frame along with optional debug text.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlatformDependentSettings : MonoBehaviour {
 
/// <summary>
/// The three Android arrays share one index, the tier chosen in Start.
/// </summary>
public string[] androidDeviceNames = { "generic android", "256-512", "512+" };
private int androidDeviceID = 0;
public int[] androidTargetFrameRates = { 30, 30, 60};
public int[] androidSolverIterationCounts = {8, 8, 16};

//keyed by the enum iPhoneGeneration
public int[] iosTargetFrameRates;
public int[] iosSolverIterationCounts;

public iPhoneGeneration currentDeviceGen;

public tk2dTextMesh generationDebugView;

public bool showDebugData = true;

private ResolutionOverride resolutionOverride;

private void Start ()
{
	resolutionOverride = this.GetComponent<ResolutionOverride>();
	resolutionOverride.targetFrameRate = iosTargetFrameRates[(int)currentDeviceGen];
	Physics.solverIterationCount = iosSolverIterationCounts[(int)currentDeviceGen];
	
	generationDebugView.text = string.Empty;
	generationDebugView.Commit();
	
	if (Application.platform == RuntimePlatform.Android)
	{
		// Memory is in MB: under 256 gives tier 0, over 1024 gives 2, and anything else, such as
		// 512, gives 1, which by default means 30 fps and 8 iterations.
		int device = SystemInfo.systemMemorySize < 256 ? 0 : SystemInfo.systemMemorySize > 1024 ? 2 : 1;
		androidDeviceID = device;
		
		resolutionOverride.targetFrameRate = androidTargetFrameRates[device];
		Physics.solverIterationCount = androidSolverIterationCounts[device];
	}
}

private void Update ()
{
	if(Application.platform == RuntimePlatform.IPhonePlayer)
	{
	}
	else if (Application.platform == RuntimePlatform.Android)
	{
		if (showDebugData)
		{	
			generationDebugView.text = "Android device: "+ SystemInfo.deviceModel+"\ntarget fps:"+ resolutionOverride.targetFrameRate +"\nSIC: "+ Physics.solverIterationCount;
		
			generationDebugView.Commit();
		}
			// Reapplied each frame, so any other change to these values is overwritten within a
			// frame.
			resolutionOverride.targetFrameRate = androidTargetFrameRates[androidDeviceID];
			Physics.solverIterationCount = androidSolverIterationCounts[androidDeviceID];
	}
}
}
