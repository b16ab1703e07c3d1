/*
 * A pressable DUI that raycasts the pointer each frame, tracks a pressed state and raises the
 * IsDown, WasUp and WasDown callbacks. With lockInput on, the pressed state is the shared
 * dSys.input.locker, so only one locker-based control at a time can hold a press; with it off, a
 * private flag is used instead. A press starts when the button is clicked while it is the
 * front-most hit. It ends on release and fires WasDown only if the pointer is still over the
 * button. The background sprite switches between normalColor and downColor whenever the pressed
 * state changes.
 */
using UnityEngine;
using System;

public class DButton : DUI
{
    #region Events
    public Action<DButton> IsDown;
    public Action<DButton> WasDown;
    public Action<DButton> WasUp;
    #endregion

    #region Variables
    public bool lockInput = true;

    public bool value;

    // down state variables
    private bool down = false;
    private bool oldDown = false;

    // locked down state
    public bool isDown
    {
        get { return lockInput ? dSys.input.locker == this : down; }
    }
    // down in the last frame
    public bool wasDown
    {
        // True once the press has ended during the latest Update, because oldDown still holds the
        // value captured at the start of that Update.
        get { return !isDown && oldDown; }
    }
    // up in the last frame
    public bool wasUp
    {
        get { return isDown && !oldDown; }
    }

    public Color normalColor = Color.white;
    public Color downColor = new Color(0.7f, 0.7f, 0.7f);

    // child
    private DSprite back;
    private DSprite icon;
    private DText text;
    private BoxCollider box;
    #endregion

    #region Methods
    public DButton() { }

    #region Properties
    public override float Width
    {
        get
        {
            return base.Width;
        }
        set
        {
            base.Width = value;
            Back.size.x = Width;
        }
    }
    public override float Height
    {
        get
        {
            return base.Height;
        }
        set
        {
            base.Height = value;
            Back.size.y = Height;
        }
    }
    public DSprite Back
    {
        get
        {
            if (back == null)
            {
                back = GetComponent<DSprite>();
                if (back == null)
                {
                    back = gameObject.AddComponent<DSprite>();
                }
                back.type = DSprite.Type.ThreeSegmentHorizontal;
                back.uv = DSprite.GetUV(DSprite.SpriteId.Button1);
                back.scale = 0.3f;
            }
            return back;
        }
    }
    public DSprite Icon
    {
        get
        {
            if (icon == null)
            {
                GameObject obj = new GameObject("icon");
                obj.transform.parent = transform;
                // Centers the child using the size at first access, so Width and Height must be
                // set before it; a 100 by 20 button puts the icon at (50, -10), one hundredth in
                // front.
                obj.transform.localPosition = new Vector3(Width * 0.5f, -Height * 0.5f, -0.01f);
                icon = obj.AddComponent<DSprite>();
                icon.align = DAlign.Center;
            }
            return icon;
        }
    }
    public DText Text
    {
        get
        {
            if (text == null)
            {
                GameObject obj = new GameObject("text");
                obj.transform.parent = transform;
                obj.transform.localPosition = new Vector3(Width * 0.5f, -Height * 0.5f, -0.01f);
                text = obj.AddComponent<DText>();
                text.align = DAlign.Center;
            }
            return text;
        }
    }
    public BoxCollider Box
    {
        get {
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

        Back.color = normalColor;
        Back.Init();
        // Only children that already exist are initialized; a Text or Icon first touched after
        // Init is not.
        if(text != null)
        {
            text.Init();
        }
        if (icon != null)
        {
            icon.Init();
        }
        // The collider size is taken once here, so later size changes do not resize it.
        Box.size = new Vector3(Width, Height, 1);
    }
    #endregion

    void Update()
    {
        // Captured before this frame's state change so that the colour step at the end can detect
        // a transition.
        oldDown = isDown;

        if ((lockInput && null == dSys.input.locker) || (!lockInput && !down))
        {
            // no down state - expecting you to be down
            if (!Disabled && dSys.input.WasUp)
            {
                // A fresh raycast is needed because IsInHits reads the HitObjects array that Hit
                // fills.
                dSys.input.Hit();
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
                    if (WasUp != null)
                    {
                        WasUp(this);
                    }
                }
            }
        }
        else if (this == dSys.input.locker || (!lockInput && down))
        {
            // A release this frame, or the button no longer being held, ends the press even if the
            // release happened off the button.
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
                bool up = false;
                // Raycasts again at release so that WasDown fires only when the pointer is still
                // over this button and in front.
                dSys.input.Hit();
                if (dSys.input.IsInHits(gameObject))
                {
                    //call was up
                    up = true;
                }
                if (WasDown != null && up)
                {
                    WasDown(this);
                }
            }
            else
            {
                // Fires on each frame that the press continues.
                if (IsDown != null)
                {
                    //call is down
                    IsDown(this);
                }
            }
        }

        // call change esp. color
        if (oldDown != isDown)
        {
            if (isDown)
            {
                Back.SetColor(downColor);
            }
            else
            {
                Back.SetColor(normalColor);
            }
        }
    }
    #endregion
}
