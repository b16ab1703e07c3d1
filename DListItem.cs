/*
 * A list row: a DUI with a single-segment background, left-aligned title and subtitle texts, and
 * optional delete and open buttons that DList.AddItem sets. Init initializes whatever children
 * exist and subscribes the row's handlers to the buttons' WasDown, so the callbacks fire when a
 * press ends over a button. Start calls Init, so this happens on the row's first frame.
 */
using UnityEngine;

public class DListItem : DUI
{
    public System.Action<DListItem> deleteCallback;
    public System.Action<DListItem> openCallback;

    public DButton deleteButton;
    public DButton openButton;

    #region Variables
    // child
    protected DSprite back;

    protected DText text;
    protected DText subText;
    #endregion

    #region Methods
    public DListItem() { }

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
                // Unlike DBox, no scale is set on this background.
                back.type = DSprite.Type.OneSegment;
                back.uv = DSprite.GetUV(DSprite.SpriteId.Back2);
            }
            return back;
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
                // Placed from Height at first access: a row 20 high puts the title at y -6 and the
                // subtitle at -15.
                obj.transform.localPosition = new Vector3(0, -Height * 0.3f, -0.01f);
                text = obj.AddComponent<DText>();
                text.align = DAlign.Left;
            }
            return text;
        }
    }
    public DText SubText
    {
        get
        {
            if (subText == null)
            {
                GameObject obj = new GameObject("text");
                obj.transform.parent = transform;
                obj.transform.localPosition = new Vector3(0, -Height * 0.75f, -0.01f);
                subText = obj.AddComponent<DText>();
                subText.align = DAlign.Left;
            }
            return subText;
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
        // The init flag also keeps the handlers from being subscribed twice.
        init = true;

        Back.Init();
        if (text != null)
        {
            text.Init();
        }
        if (subText != null)
        {
            subText.Init();
        }
        if (deleteButton != null)
        {
            deleteButton.Init();
            deleteButton.WasDown += cDelete;
        }
        if (openButton != null)
        {
            openButton.Init();
            openButton.WasDown += cOpen;
        }
    }
    #endregion

    #endregion

    void Start()
    {
        Init();
    }

    protected void cDelete(DButton b)
    {
        // DList.AddItem assigns deleteCallback together with deleteButton.
        deleteCallback(this);
    }

    protected void cOpen(DButton b)
    {
        openCallback(this);
    }
}
