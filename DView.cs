/*
 * A container that holds the UI items a controller registers and initialises each of them once,
 * after updating its own position.
 */
using UnityEngine;
using System.Collections.Generic;


public class DView : DUI
{

    protected List<DUI> uiItems = new List<DUI>();


    public override void Init()
    {
        if (init)
            return;

        init = true;

        // Items must be added through AddUIItem before Init runs, or they are never initialised
        // here.
        UpdatePosition();
        for (int i = 0; i < uiItems.Count; i++)
            uiItems[i].Init();
    }

    public void AddUIItem(DUI dui)
    {
        uiItems.Add(dui);
    }

}
