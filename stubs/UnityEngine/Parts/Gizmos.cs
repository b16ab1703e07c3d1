// Stand-in for the Unity engine's Gizmos and TouchScreenKeyboard (UnityEngine): editor drawing does
// nothing and the on-screen keyboard is never opened.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}

	public class TouchScreenKeyboard
	{
	}
}
