/*
 * A horizontal bar that places buttons from its left and right edges and gives each run of
 * adjacent buttons joined segment sprites. Left buttons push lastLeft rightwards and right buttons
 * push lastRight leftwards; AddSpace inserts a gap and ends the current run. Buttons are created
 * as child objects in front of the background sprite, which Build sizes to the bar after Init has
 * initialised the added items.
 */
using UnityEngine;
using System.Collections.Generic;


public class DToolbar : DUI
{

    /// <summary>
    /// Distance already used from each edge; the next button on that side starts here.
    /// </summary>
    private float lastLeft;
    private float lastRight;

    /// <summary>
    /// Run state per side: 0 means no button in the current run, 1 one button, 2 two or more.
    /// </summary>
    private int leftLayout;
    private int rightLayout;

    /// <summary>
    /// With autoLayout, spacing is added only before the first button on each side; without it,
    /// spacing goes before every button.
    /// </summary>
    private bool leftStarted;
    private bool rightStarted;

    public float spacing = 2f;
    public float padding = 2f;

    public bool autoLayout = true;

    private List<DUI> leftItems = new List<DUI>();
    private List<DUI> rightItems = new List<DUI>();

    // Background
    private DSprite back;

    /// <summary>
    /// Uses the DSprite already on this object, adding one on first access if there is none.
    /// </summary>
    public DSprite Back
    {
        get
        {
            if (back == null)
            {
                back = GetComponent<DSprite>();
                if (back == null)
                    back = gameObject.AddComponent<DSprite>();
            } 
            
            return back;
        }
    }


    void Start()
    {

    }

    void Update()
    {

    }

    public override void Init()
    {

        // Runs once, so items added after the first call are not initialised here.
        if (init)
            return;

        init = true;

        for (int i = 0; i < leftItems.Count; i++)
            leftItems[i].Init();
        for (int i = 0; i < rightItems.Count; i++)
            rightItems[i].Init();

        Build();
    }

    public override void Build()
    {
        Back.uv = DSprite.GetUV(DSprite.SpriteId.Back1);
        Back.size.x = Width;
        Back.size.y = Height;
        Back.Build();
    }


    public DButton GetLeftButton(int index)
    {
        // The index counts back from the newest button: 0 is the last one added, 1 the one before
        // it.
        return (DButton)leftItems[leftItems.Count - 1 - index];
    }

    public DButton GetRightButton(int index)
    {
        return (DButton)rightItems[rightItems.Count - 1 - index];
    }

    public DButton AddButton(float buttonWidth, string text, System.Action<DButton> callback = null, DAlign align = DAlign.Left)
    {
        DButton b = addButton(buttonWidth, callback, align);
        b.Text.text = text;
        b.Text.scale = 0.14f;
        b.Text.color = DGUI.contentColor;
        return b;
    }

    public DButton AddButton(float buttonWidth, DSprite.SpriteId spriteId, System.Action<DButton> callback = null, DAlign align = DAlign.Left)
    {
        DButton b = addButton(buttonWidth, callback, align);
        b.Icon.uv = DSprite.GetUV(spriteId);
        b.Icon.color = DGUI.contentColor;
        b.Icon.Fit(b.Size, 0.6f);
        return b;
    }

    private DButton addButton(float buttonWidth, System.Action<DButton> callback = null, DAlign align = DAlign.Left)
    {
        GameObject obj = new GameObject("Button");
        obj.transform.parent = transform;
        obj.transform.localPosition = new Vector3(0, 0, -1);

        DButton button = obj.AddComponent<DButton>();

        if (callback != null)
            button.WasDown += callback;
        button.Width = buttonWidth;

        // Height and Y come from the padding value at call time, so later padding changes affect
        // only later buttons.
        button.Height = Height - padding * 2;
        button.Y = padding;

        if (align == DAlign.Right)
        {
            rightItems.Add(button);

            if (!autoLayout || ! rightStarted)
            {
                lastRight = lastRight + spacing;
                rightStarted = true;
            }
            // Right buttons grow leftwards: with Width 320, spacing 2 and lastRight 0, a 22-wide
            // button gets X = 320 - 2 - 22 = 296 and lastRight becomes 24.
            button.X = Width - lastRight - button.Width;
            lastRight = lastRight + button.Width;
        }
        else
        {
            leftItems.Add(button);

            if (!autoLayout || !leftStarted)
            {
                lastLeft = lastLeft + spacing;
                leftStarted = true;
            }
            // Traced from the file screen: AddSpace(-2) makes lastLeft -2, the first button adds
            // spacing 2 and sits at X 0, lastLeft becomes 16, and AddSpace(2) then puts the next
            // button at 18 with no extra spacing.
            button.X = lastLeft;
            lastLeft = lastLeft + button.Width;
        }

        button.Back.color = DGUI.backColor;

        if (align == DAlign.Left)
        {

            // A lone button uses the full sprite; a second turns the previous one into the left
            // end and itself into the right end; each further button turns the previous one into a
            // middle piece and itself into the right end.
            if (leftLayout == 0)
            {
                leftLayout = 1;
                button.Back.uv = DSprite.GetUV(DSprite.SpriteId.Button1);
            }
            else if (leftLayout == 1)
            {
                leftLayout = 2;
                GetLeftButton(1).Back.uv = DSprite.GetUV(DSprite.SpriteId.ButtonLeft);
                button.Back.uv = DSprite.GetUV(DSprite.SpriteId.ButtonRight);
            }
            else
            {
                GetLeftButton(1).Back.uv = DSprite.GetUV(DSprite.SpriteId.ButtonMiddle);
                button.Back.uv = DSprite.GetUV(DSprite.SpriteId.ButtonRight);
            }
        }
        else
        {
            // Mirrored for the right side, where the newest button is the leftmost.
            if (rightLayout == 0)
            {
                rightLayout = 1;
                button.Back.uv = DSprite.GetUV(DSprite.SpriteId.Button1);
            }
            else if (rightLayout == 1)
            {
                rightLayout = 2;
                GetRightButton(1).Back.uv = DSprite.GetUV(DSprite.SpriteId.ButtonRight);
                button.Back.uv = DSprite.GetUV(DSprite.SpriteId.ButtonLeft);
            }
            else
            {
                GetRightButton(1).Back.uv = DSprite.GetUV(DSprite.SpriteId.ButtonMiddle);
                button.Back.uv = DSprite.GetUV(DSprite.SpriteId.ButtonLeft);
            }
        }

        return button;
    }



    public void AddSpace(float space, DAlign align = DAlign.Left)
    {
        if (align == DAlign.Right)
            lastRight += space;
        else
            lastLeft += space;
        // A gap ends the run, so the next button on that side starts a new group.
        if (align == DAlign.Left && leftLayout > 0)
            leftLayout = 0;
        if (align == DAlign.Right && rightLayout > 0)
            rightLayout = 0;
    }
}
