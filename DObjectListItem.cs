/*
 * A list row that adds a third button to DListItem, wired the same way as the delete and open
 * buttons.
 */
using UnityEngine;

public class DObjectListItem : DListItem
{
    public System.Action<DListItem> openSubCallback;
    public DButton openSubButton;

    #region Methods
    #region Methods
    public override void Init()
    {
        if (init)
        {
            return;
        }
        // Mirrors DListItem.Init, then subscribes cOpenSub to the WasDown of openSubButton.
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
        if (openSubButton != null)
        {
            openSubButton.Init();
            openSubButton.WasDown += cOpenSub;
        }
    }
    #endregion
    #endregion

    void Start()
    {
        Init();
    }

    private void cOpenSub(DButton b)
    {
        openSubCallback(this);
    }
}
