/*
 * A touch as TouchManager fills it: world point, screen movement, seconds held.
 */
using UnityEngine;

public class TouchLocation
{
	public int ID;
	public Vector3 WPosition;
	public Vector2 Delta;
	public float holdTime;
}
