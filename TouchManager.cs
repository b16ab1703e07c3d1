using UnityEngine;
using System.Collections.Generic;

// The touches of the current frame, worked out once per frame. The mouse is the one touch: it
// starts when the left button goes down and is gone once the button is up.
public static class TouchManager
{
	private static int frame = -1;
	private static int tapCount;
	private static List<TouchLocation> touches = new List<TouchLocation>();
	private static Vector2 lastPosition;

	// touches that started this frame
	public static int TapCount
	{
		get
		{
			update();
			return tapCount;
		}
	}

	public static IEnumerable<TouchLocation> GetState()
	{
		update();
		return touches;
	}

	static void update()
	{
		if (frame == Time.frameCount)
		{
			return;
		}
		frame = Time.frameCount;
		tapCount = 0;
		if (!Input.GetMouseButton(0))
		{
			touches.Clear();
			return;
		}
		Vector2 position = Input.mousePosition;
		if (Input.GetMouseButtonDown(0) || touches.Count == 0)
		{
			tapCount = 1;
			touches.Clear();
			touches.Add(new TouchLocation());
			lastPosition = position;
		}
		else
		{
			touches[0].holdTime += Time.deltaTime;
		}
		touches[0].Delta = position - lastPosition;
		touches[0].WPosition = Camera.main.ScreenPointToRay(Input.mousePosition).origin;
		lastPosition = position;
	}
}
