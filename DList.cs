/*
 * A scrollable DUI list that stacks DListItem children under a Root transform from the top down
 * and scrolls by moving Root up. nextY is the running total of item heights, and that content
 * height is used to clamp Scroll. Pressing inside the list records the starting scroll and pointer
 * position. Dragging then sets Scroll from the vertical pointer movement until release, using the
 * same locker scheme as DButton. Items can be added with built-in delete and open buttons, whose
 * WasDown callbacks each item wires in its own Init.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DList : DUI
{
    private List<DListItem> items = new List<DListItem>();

    public bool lockInput = true;

    // -------------
    // - Scrolling -
    // -------------
    private float nextY = 0;
    private float scroll = 0;
    public float Scroll
    {
        get
        {
            return scroll;
        }
        set
        {
            scroll = value;
            UpdateListPosition();
        }
    }

    // ---------
    // - touch -
    // ---------
    private bool down = false;
    private float scrollStart;
    private Vector2 mouseStart;

    // -------
    // - gui -
    // -------
    private Transform root;
    private BoxCollider box;

    public DList() { }

    #region Properties
    public Transform Root
    {
        get
        {
            if (root == null)
            {
                GameObject obj = new GameObject("root");
                obj.transform.parent = transform;
                obj.transform.localPosition = new Vector3(0, 0, -0.01f);
                root = obj.transform;
            }
            return root;
        }
    }
    public BoxCollider Box
    {
        get
        {
            if (box == null)
            {
                box = GetComponent<BoxCollider>();
                if (box == null)
                {
                    box = gameObject.AddComponent<BoxCollider>();
                }
            }
            return box;
        }
    }
    #endregion

    #region Methods
    public override void Init()
    {
        if (init)
        {
            return;
        }
        init = true;

        for (int i = 0; i < items.Count; i++)
        {
            items[i].Init();
        }
        Box.size = new Vector3(Width, Height, 1);
        // Unlike the size, the centre is offset by half the size, so the collider covers the area
        // extending right and down from the list's origin; a 200 by 100 list gets centre (100,
        // -50).
        Box.center = new Vector3(Width * 0.5f, -Height * 0.5f, 0);
    }
    #endregion

    void Update()
    {
        if ((lockInput && null == dSys.input.locker) || (!lockInput && !down))
        {
            // no down state - expecting you to be down
            if (!Disabled && dSys.input.WasUp)
            {
                dSys.input.Hit();
                // Returns false when a hit DUI such as an item button has a smaller z, so a press
                // on a button does not start a drag.
                if (dSys.input.IsInHits(gameObject))
                {
                    if (lockInput)
                    {
                        // set locked down state
                        dSys.input.locker = this;
                    }
                    else
                    {
                        down = true;
                    }
                    scrollStart = Scroll;
                    mouseStart = dSys.input.SPosition;
                }
            }
        }
        else if (this == dSys.input.locker || (!lockInput && down))
        {
            if (dSys.input.WasDown || !dSys.input.IsDown)
            {
                // call was down
                if (lockInput)
                {
                    // release locked down state
                    dSys.input.locker = null;
                }
                else
                {
                    down = false;
                }
            }
            else
            {
                // Screen y grows upward, so dragging up 30 pixels adds 15 to Scroll and moves the
                // content up; the setter clamps the result.
                Scroll = scrollStart + (dSys.input.SPosition.y - mouseStart.y) * 0.5f;
            }
        }
    }

    private void UpdateListPosition()
    {
        // Five items 20 high give nextY 100, so with Height 60 the range is 0 to 40; when the
        // content is shorter than the list, Max keeps the upper bound at 0.
        scroll = Mathf.Clamp(scroll, 0, Mathf.Max(0, nextY - Height));

        Root.localPosition = new Vector3(0, scroll, -0.01f);
    }

    public DListItem AddItem(string text, string subText, System.Action<DListItem> deleteCallback, System.Action<DListItem> openCallback)
    {
        // The item has no parent until AddItem(item) moves it under Root.
        GameObject obj = new GameObject("Item");

        DListItem item = obj.AddComponent<DListItem>();
        // Width and Height are set before Text and SubText are first touched, because those
        // children are placed from the current Height.
        item.Width = Width;
        item.Height = 20;
        item.Back.color = new Color(0.8f, 0.8f, 0.8f);

        item.Text.text = text;
        item.Text.scale = 0.25f;
        item.Text.color = new Color(0.1f, 0.1f, 0.1f);

        item.SubText.text = subText;
        item.SubText.scale = 0.15f;
        item.SubText.color = new Color(0.4f, 0.4f, 0.4f);

        if (deleteCallback != null)
        {
            item.deleteCallback = deleteCallback;
            obj = new GameObject("delete");
            obj.transform.parent = item.transform;
            obj.transform.localPosition = new Vector3(0, 0, -0.01f);
            DButton delBtn = item.deleteButton = obj.AddComponent<DButton>();
            delBtn.Height = item.Height * 0.5f;
            delBtn.Width = delBtn.Height;
            delBtn.Center = new Vector2(0, item.Height * 0.5f);
            // Places the square button 5 units from the right edge: with Width 200 and Height 20
            // the button is 10 wide and X is 185.
            delBtn.X = item.Width - delBtn.Width - 5;
            delBtn.Back.type = DSprite.Type.OneSegment;
            delBtn.Back.spriteId = DSprite.SpriteId.ButtonRedDot;
            delBtn.Icon.spriteId = DSprite.SpriteId.X;
            delBtn.Icon.Fit(delBtn.Size, 0.6f);
        }
        if (openCallback != null)
        {
            item.openCallback = openCallback;
            obj = new GameObject("open");
            obj.transform.parent = item.transform;
            obj.transform.localPosition = new Vector3(0, 0, -0.01f);
            DButton openBtn = item.openButton = obj.AddComponent<DButton>();
            openBtn.Height = item.Height * 0.5f;
            openBtn.Width = openBtn.Height;
            openBtn.Center = new Vector2(0, item.Height * 0.5f);
            // Shifts left by one item height when a delete button exists: 200 - 10 - 5 - 20 gives
            // X 165.
            openBtn.X = item.Width - openBtn.Width - 5 - (deleteCallback != null ? item.Height : 0);
            openBtn.Back.type = DSprite.Type.OneSegment;
            openBtn.Back.spriteId = DSprite.SpriteId.ButtonBlueDot;
            openBtn.Icon.spriteId = DSprite.SpriteId.Arrow;
            openBtn.Icon.Fit(openBtn.Size, 0.6f);
        }

        return AddItem(item);
    }

    public DListItem AddItem(DListItem item)
    {
        item.transform.parent = Root;
        // Each item's top sits at minus the combined height of all items before it.
        item.transform.localPosition = new Vector3(0, -nextY, 0);

        nextY += item.Height;
        items.Add(item);

        return item;
    }

    public void RemoveItem(int i)
    {
        // Unity defers Destroy until the end of the frame, but the list entry is removed at once,
        // so Rearrange skips it.
        Destroy(items[i].gameObject);
        items.RemoveAt(i);

        Rearrange();
    }

    public void Clear()
    {
        while (items.Count > 0)
        {
            Destroy(items[0].gameObject);
            items.RemoveAt(0);
        }
        nextY = 0;
        // Assigned through the property so that Root returns to the top.
        Scroll = 0;
    }

    private void Rearrange()
    {
        nextY = 0;
        for (int i = 0; i < items.Count; i++)
        {
            items[i].transform.localPosition = new Vector3(0, -nextY, 0);
            nextY += items[i].Height;
        }
        // Re-clamps the scroll, since removing items can shrink the content below the current
        // offset.
        UpdateListPosition();
    }
}
