/*
 * A DUI panel drawn by a single-segment DSprite background: setting Width or Height pushes the new
 * size into that sprite, and Init initializes the sprite once.
 */
using UnityEngine;

public class DBox : DUI
{
    private DSprite back;

    public DBox() { }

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
            // Reuses a DSprite already on the object or adds one; the type, UV and 0.3 scale are
            // applied only the first time the field is filled.
            if (back == null)
            {
                back = GetComponent<DSprite>();
                if (back == null)
                {
                    back = gameObject.AddComponent<DSprite>();
                }
                back.type = DSprite.Type.OneSegment;
                back.uv = DSprite.GetUV(DSprite.SpriteId.Back1);
                back.scale = 0.3f;
            }
            return back;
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
        Back.Init();
    }
    #endregion
}
