/*
 * Wraps the left mouse button and the pointer position, and raycasts from the camera to find which
 * objects are under the pointer. Hit must run before IsInHits, which reads the HitObjects array
 * that Hit fills. The locker field is the single shared holder of a press for the controls that
 * use it.
 */
using UnityEngine;
using System;

public class DInput
{
    private DSys dSys;

    public DUI locker;

    public static Action GameInputLocked;
    public static Action GameInputUnlocked;

    public GameObject[] HitObjects;

    public DInput(DSys dSys_)
    {
        dSys = dSys_;
    }

    public Vector2 SPosition
    {
        get
        {
            return Input.mousePosition;
        }
    }
    public bool WasDown
    {
        get
        {
            // Reports the frame in which the button is released, not pressed.
            return Input.GetMouseButtonUp(0);
        }
    }
    public bool WasUp
    {
        get
        {
            // Reports the frame in which the button is pressed.
            return Input.GetMouseButtonDown(0);
        }
    }
    public bool IsDown
    {
        get
        {
            return Input.GetMouseButton(0);
        }
    }

    public bool IsInHits(GameObject obj)
    {
        int i = -1;
        for (int j = HitObjects.Length - 1; j >= 0; j--)
        {
            if(HitObjects[j] == obj)
            {
                i = j;
                break;
            }
        }
        if(i == -1)
        {
            return false;
        }
        DUI dObject;
        // Any hit DUI with a smaller world z than obj rejects it: when a button at z -1 and a box
        // at z 1 are both hit, the result is true for the button and false for the box.
        for (int j = HitObjects.Length - 1; j >= 0; j--)
        {
            dObject = HitObjects[j].GetComponent<DUI>();
            if(dObject != null)
            {
                if(dObject.transform.position.z < HitObjects[i].transform.position.z)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public void Hit()
    {
        HitObjects = null;

        Camera cCam = dSys.camera;

        Ray cRay = cCam.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] aHit = Physics.RaycastAll(cRay);

        HitObjects = new GameObject[aHit.Length];
        for (int i = 0; i < aHit.Length; i++)
        {
            HitObjects[i] = aHit[i].collider.gameObject;
        }
    }

    public void LockGameInput()
    {
        if(GameInputLocked != null)
        {
            GameInputLocked();
        }
    }
    public void UnlockGameInput()
    {
        if (GameInputUnlocked != null)
        {
            GameInputUnlocked();
        }
    }

}
