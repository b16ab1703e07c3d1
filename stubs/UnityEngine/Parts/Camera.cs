// Stand-in for the Unity engine's Camera (UnityEngine): the camera list, the main camera and the
// screen-to-world ray of an orthographic camera. Nothing is drawn.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;

		// Enabled cameras on active objects, in creation order.
		public static Camera[] allCameras
		{
			get
			{
				return System.Array.FindAll((Camera[])FindObjectsOfType(typeof(Camera)), c => c.enabled);
			}
		}

		// The first enabled camera whose object is tagged "MainCamera".
		public static Camera main
		{
			get
			{
				return System.Array.Find(allCameras, c => c.gameObject.tag == "MainCamera");
			}
		}

		public static Camera mainCamera
		{
			get { return main; }
		}

		// The screen is Screen.width x Screen.height pixels, (0,0) at the bottom left. It spans a world
		// height of 2 * orthographicSize centred on the camera's position; the ray starts in the
		// camera's plane and looks along its forward axis (+z unrotated). A perspective camera uses
		// the same orthographic mapping.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 origin = transform.position
				+ transform.right * ((position.x - Screen.width * 0.5f) * unit)
				+ transform.up * ((position.y - Screen.height * 0.5f) * unit);
			return new Ray(origin, transform.TransformDirection(Vector3.forward));
		}
	}
}
