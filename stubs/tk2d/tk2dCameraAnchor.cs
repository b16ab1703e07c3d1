// Stand-in for 2D Toolkit's tk2dCameraAnchor (pins an object to a screen edge): keeps the camera it
// anchors to; nothing is moved.
using UnityEngine;

public class tk2dCameraAnchor : MonoBehaviour
{
	public tk2dCamera tk2dCamera;
}
