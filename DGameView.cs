/*
 * A test screen with a back button, a button that adds a heart, and buttons that call
 * FacebookManager to check, send and post requests.
 */
using UnityEngine;

public class DGameView : DViewController
{

    public DGameView()
        : base()
    {

    }



    public override void CreateGUI()
    {
        base.CreateGUI();


        DToolbar toolbar = DGUI.Toolbar(0);
        view.AddUIItem(toolbar);

        toolbar.AddSpace(-2, DAlign.Left);

        DButton button = toolbar.AddButton(16, DSprite.SpriteId.Arrow2, cBack, DAlign.Left);
        button.Back.uv = DSprite.GetUV(DSprite.SpriteId.ButtonRight);
        button.Icon.transform.localRotation = Quaternion.Euler(0, 0, 180);
        toolbar.AddSpace(2, DAlign.Left);

        // Adds a heart straight to the stored count.
        button = toolbar.AddButton(18, "+ <3", cAddLive, DAlign.Left);

        toolbar.AddSpace(2, DAlign.Left);

        button = toolbar.AddButton(16, DSprite.SpriteId.Unlock, cCheckRequests, DAlign.Left);
        button = toolbar.AddButton(18, "Req", cSendRequest, DAlign.Left);
        button = toolbar.AddButton(18, "RMe", cRequestToMe, DAlign.Left);
        button = toolbar.AddButton(18, "Post", cPost, DAlign.Left);
    }

    public override void UpdateGUI()
    {
        base.UpdateGUI();
    }

    private void cBack(DButton b)
    {
        dSys.ShowView("MainView");
    }

    private void cSendRequest(DButton b)
    {
        // Sends with a null recipient and a data string whose quotes stay backslash-escaped; the
        // last flag is true here and false in cRequestToMe.
        FacebookManager.SendRequest("Title", "Message", null, "{ \\\"hearts\\\": \\\"1\\\" }", true);
    }

    private void cRequestToMe(DButton b)
    {
        // The recipient is passed as a semicolon-separated key;value string.
        FacebookManager.SendRequest("Title", "Message", "to;123456789012345", "{ \\\"hearts\\\": \\\"1\\\" }", false);
    }


    private void cCheckRequests(DButton b)
    {
        FacebookManager.CheckRequests(true);
    }

    private void cPost(DButton b)
    {
        // The post arguments are passed as alternating key;value entries in one string.
        FacebookManager.Post("link;http://www.google.fi;name;Link");
    }

    private void cAddLive(DButton b)
    {
        HeartsManager.Data.heartsCount++;
    }




}
