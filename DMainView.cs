/*
 * The start screen: its toolbar opens the file, object-list and game screens, and its right-side
 * buttons lock or hide the system through DSys.
 */
using UnityEngine;

public class DMainView : DViewController
{

    public DMainView()
        : base()
    {
    }



    public override void CreateGUI()
    {
        base.CreateGUI();


        DToolbar toolbar = DGUI.Toolbar(0);
        view.AddUIItem(toolbar);

        toolbar.AddButton(16, DSprite.SpriteId.Folder, cFileView, DAlign.Left);
        toolbar.AddButton(16, DSprite.SpriteId.Unity, cObjectListView, DAlign.Left);

        toolbar.AddSpace(5, DAlign.Left);

        toolbar.AddButton(20, "Game", cGameView, DAlign.Left);


        // Right-aligned buttons stack leftwards from the edge in call order, so Lock sits
        // rightmost with Hide to its left.
        toolbar.AddButton(16, DSprite.SpriteId.Lock, cLock, DAlign.Right);
        toolbar.AddButton(16, DSprite.SpriteId.Hide, cHide, DAlign.Right);
    }

    public override void UpdateGUI()
    {
        base.UpdateGUI();
    }


    private void cFileView(DButton b)
    {
        dSys.ShowView("FileView");
    }

    private void cObjectListView(DButton b)
    {
        dSys.ShowView("ObjectListView");
    }

    private void cGameView(DButton b)
    {
        dSys.ShowView("GameView");
    }

    private void cHide(DButton b)
    {
        dSys.Hide();
    }

    private void cLock(DButton b)
    {
        dSys.Lock();
    }

}
