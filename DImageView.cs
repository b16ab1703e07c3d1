/*
 * An image screen with a top-left button back to the file view, a top-right button wired to
 * cReset, and a 16-high box across the bottom of the screen.
 */
using UnityEngine;


public class DImageView : DViewController
{
    DLabel imageName;
    DLabel imageInfo;

    public DImageView()
        : base()
    {
    }



    public override void CreateGUI()
    {
        base.CreateGUI();

        DButton button = DGUI.Button(this.transform, new Rect(0, 0, 16, 16));
        button.Back.spriteId = DSprite.SpriteId.ButtonRight;
        button.Icon.spriteId = DSprite.SpriteId.Arrow2;
        button.Icon.Fit(button.Size, 0.6f);
        // The half-turn rotation makes the arrow point left.
        button.Icon.transform.localRotation = Quaternion.Euler(0, 0, 180);
        button.WasDown += cBack;

        view.AddUIItem(button);

        // Sits flush with the right screen edge: X is the screen width minus the button's width of
        // 16.
        button = DGUI.Button(this.transform, new Rect(dSys.screen.Width - 16, 0, 16, 16));
        button.Back.spriteId = DSprite.SpriteId.ButtonLeft;
        button.Icon.spriteId = DSprite.SpriteId.Circle2;
        button.Icon.Fit(button.Size, 0.6f);
        button.WasDown += cReset;
        view.AddUIItem(button);

        DBox box = DGUI.Box(this.transform, new Rect(0, dSys.screen.Height - 16, dSys.screen.Width, 16));
        view.AddUIItem(box);
    }

    public override void UpdateGUI()
    {
        base.UpdateGUI();
    }

    private void cBack(DButton b)
    {
        dSys.ShowView("FileView");
    }

    private void cReset(DButton b)
    {

    }
}
