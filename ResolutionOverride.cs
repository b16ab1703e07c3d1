/*
 * Holds a static Dirty flag and resolution scale, plus a per-instance frame rate defaulting to 60.
 */
using UnityEngine;

public class ResolutionOverride : MonoBehaviour
{
	public static bool Dirty;
	public static float CurrentResolutionScale = 1;

	public int targetFrameRate = 60;
}
