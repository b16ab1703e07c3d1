// Stand-in for 2D Toolkit's tk2dCamera (the pixel-perfect camera setup): a marker component on the camera.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
}
