/*
 * Places its object once, on the third Update call. It cancels its grandparent's local position,
 * sets z to 2 and moves x by 38, then fires the static Layout event so listeners such as LBList
 * can read anchor positions.
 */
using System;
using UnityEngine;

public class LBAnchor : MonoBehaviour
{
    public static Action Layout;
	
    int init = 2;

	void Init ()
    {
        if (init == -1)
        {
            return;
        }
        if (init > 0)
        {
            init--;
            return;
        }
        init = -1;

        Vector3 position = -transform.parent.parent.localPosition;
        position.z = 2;
        position.x += 38;
        transform.localPosition = position;

        if (Layout != null)
        {
            Layout();
        }
    }
    
	void Start ()
    {
	
	}
	
	void Update ()
    {
        Init();
	}

    Transform FindCamera(Transform parent)
    {
        if (parent.GetComponent<tk2dCamera>() != null)
        {
            return parent;
        }
        return FindCamera(parent.parent);
    }
}
