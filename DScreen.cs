/*
 * Reports the visible area of the orthographic camera in world units; when running in the editor,
 * the aspect comes from the Game view's size.
 */
using UnityEngine;
using System.Reflection;

public class DScreen
{
    private DSys dSys;

    public DScreen(DSys dSys_)
    {
        dSys = dSys_;
    }

    // --------
    // - Get -
    // --------
    public float Aspect
    {
        get
        {
            if (DSys.IsEditor)
            {
                System.Type type = System.Type.GetType("UnityEditor.GameView,UnityEditor");
                MethodInfo getSizeOfMainGameView = type.GetMethod("GetSizeOfMainGameView", BindingFlags.NonPublic | BindingFlags.Static);
                Vector2 size = (Vector2)getSizeOfMainGameView.Invoke(null, null);
                return size.x / size.y;
            }
            return (float)Screen.width / (float)Screen.height;
        }
    }
    public float Width
    {
        get
        {
            // With orthographicSize 5 and a 16:9 aspect, Height is 10 and Width is about 17.78.
            return dSys.camera.orthographicSize * Aspect * 2;
        }
    }
    public float Height
    {
        get
        {
            return dSys.camera.orthographicSize * 2;
        }
    }

}
