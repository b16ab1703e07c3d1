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
                object res = getSizeOfMainGameView.Invoke(null, null);
                Vector2 size = (Vector2)res;
                return size.x / size.y;
            }
            return (float)Screen.width / (float)Screen.height;
        }
    }
    public float Width
    {
        get
        {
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
