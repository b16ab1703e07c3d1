/*
 * Browses the live scene hierarchy as a list: with no current transform it shows the root objects,
 * otherwise the direct children of the current one. Each row is built by hand with three small
 * buttons (delete, open children, open) whose callbacks the row invokes. Deleting takes two steps:
 * a row's delete callback stores the row on the toolbar Delete button, and pressing that button
 * destroys the row's GameObject and rebuilds the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DObjectListView : DViewController
{
    /// <summary>
    /// Transform whose children are listed; null means the scene roots.
    /// </summary>
    Transform currentTransform;

    DList list;

    DButton deleteButton;

    public DObjectListView()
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
        button = toolbar.AddButton(16, DSprite.SpriteId.BackArrow, cFolderUp, DAlign.Left);
        button = toolbar.AddButton(16, DSprite.SpriteId.Refresh, cRefresh, DAlign.Left);

        toolbar.padding = 4;
        deleteButton = toolbar.AddButton(22, "Delete", cDelete, DAlign.Right);
        deleteButton.Text.scale *= 0.9f;
        deleteButton.normalColor = new Color(1, 0.3f, 0.3f, 1);
        deleteButton.downColor = new Color(0.7f, 0.3f, 0.3f, 1);

        DisableDeleteButton();

        list = DGUI.List(new Rect(0, toolbar.Height, dSys.screen.Width, dSys.screen.Height - toolbar.Height));
        view.AddUIItem(list);
        list.Layer = 1.1f;



        cRefresh(null);


    }

    public override void UpdateGUI()
    {
        base.UpdateGUI();
    }

    private void cBack(DButton b)
    {
        DisableDeleteButton();
        dSys.ShowView("MainView");
    }

    private void cFolderUp(DButton b)
    {
        DisableDeleteButton();

        // At the roots nothing happens; from a root object the parent is null, so this returns to
        // the root listing.
        if (currentTransform != null)
        {
            currentTransform = currentTransform.parent;
            FillList();
        }
    }


    private void cRefresh(DButton b)
    {
        DisableDeleteButton();
        FillList();
    }

    private void FillList()
    {
        list.Clear();

        List<Transform> children = new List<Transform>();

        if (currentTransform == null)
        {

            // FindObjectsOfType returns active objects only; keeping those with no parent gives
            // the scene roots.
            Object[] objects = Object.FindObjectsOfType(typeof(Transform));

            for (int i = 0; i < objects.Length; i++)
            {
                if (objects[i] is Transform && ((Transform)objects[i]).parent == null)
                    children.Add((Transform)objects[i]);
            }
        }
        else
        {
            // Enumerating a Transform yields only its direct children.
            foreach (Transform child in currentTransform)
                children.Add(child);
        }

        // Only the first 100 objects get rows.
        int size = Mathf.Min(100, children.Count);
        for (int i = 0; i < size; i++)
        {
            GameObject obj = new GameObject("Item");
            DObjectListItem item = obj.AddComponent<DObjectListItem>();
            item.Width = list.Width;
            item.Height = 20;

            item.Back.color = new Color(0.8f, 0.8f, 0.8f, 1);

            item.Text.text = children[i].name;
            item.Text.scale = 0.25f;
            item.Text.color = new Color(0.1f, 0.1f, 0.1f, 1);

            // The sub-text shows how many direct children the object has.
            item.SubText.text = string.Empty + children[i].childCount;
            item.SubText.scale = 0.15f;
            item.SubText.color = new Color(0.4f, 0.4f, 0.4f, 1);


            item.deleteCallback = cDeleteObject;


            // Delete

            obj = new GameObject("delete");
            obj.transform.parent = item.transform;
            // Each row button sits slightly in front of the row, at z -0.01.
            obj.transform.localPosition = new Vector3(0, 0, -0.01f);

            // Inside the loop this local names the row's own delete button and hides the toolbar
            // field of the same name.
            DButton deleteButton = item.deleteButton = obj.AddComponent<DButton>();
            deleteButton.Height = item.Height * 0.5f;
            deleteButton.Width = deleteButton.Height;
            deleteButton.Center = new Vector2(0, item.Height * 0.5f);
            // Buttons are half the row height (10) and right-aligned with a margin of 5; with a
            // list width of 320 the delete button's X is 320 - 10 - 5 = 305.
            deleteButton.X = item.Width - deleteButton.Width - 5;
            deleteButton.Back.type = DSprite.Type.OneSegment;
            deleteButton.Back.spriteId = DSprite.SpriteId.ButtonRedDot;
            deleteButton.Icon.spriteId = DSprite.SpriteId.X;
            deleteButton.Icon.Fit(deleteButton.Size, 0.6f);

            // Open child

            item.openSubCallback = cOpenChildObject;


            obj = new GameObject("openChild");
            obj.transform.parent = item.transform;
            obj.transform.localPosition = new Vector3(0, 0, -0.01f);

            DButton openSubButton = item.openSubButton = obj.AddComponent<DButton>();
            openSubButton.Height = item.Height * 0.5f;
            openSubButton.Width = openSubButton.Height;
            openSubButton.Center = new Vector2(0, item.Height * 0.5f);
            // One row height (20) further left than the delete button: 285 for a width of 320.
            openSubButton.X = item.Width - openSubButton.Width - 5 - item.Height;
            openSubButton.Back.type = DSprite.Type.OneSegment;
            openSubButton.Back.spriteId = DSprite.SpriteId.ButtonBlueDot;
            openSubButton.Icon.spriteId = DSprite.SpriteId.Arrow;
            openSubButton.Icon.Fit(openSubButton.Size, 0.6f);


            // Open

            item.openCallback = cOpenObject;

            obj = new GameObject("open");
            obj.transform.parent = item.transform;
            obj.transform.localPosition = new Vector3(0, 0, -0.01f);

            DButton openButton = item.openButton = obj.AddComponent<DButton>();
            openButton.Height = item.Height * 0.5f;
            openButton.Width = openButton.Height;
            openButton.Center = new Vector2(0, item.Height * 0.5f);
            // Two row heights left of the delete button: 265 for a width of 320.
            openButton.X = item.Width - openButton.Width - 5 - item.Height * 2;
            openButton.Back.type = DSprite.Type.OneSegment;
            openButton.Back.spriteId = DSprite.SpriteId.ButtonGreenDot;
            openButton.Icon.spriteId = DSprite.SpriteId.Menu;
            openButton.Icon.Fit(openButton.Size, 0.6f);



            // The row keeps its Transform so the callbacks can reach the object.
            item.tagObject = children[i];


            list.AddItem(item);
        }

    }

    private void cDelete(DButton b)
    {
        if (b.tagObject is DListItem)
            DeleteListItem((DListItem)b.tagObject);
        DisableDeleteButton();
    }

    private void DeleteListItem(DListItem item)
    {
        try
        {
            // Destroys the whole GameObject at once, children included, then rebuilds; a failure
            // is only logged and the list is rebuilt anyway.
            Object.DestroyImmediate(((Transform)item.tagObject).gameObject);
            FillList();
        }
        catch (System.Exception e)
        {
            DLog.LogE("Delete failed: " + e.Message);
            FillList();
        }
    }



    private void DisableDeleteButton()
    {
        deleteButton.tagObject = null;
        deleteButton.Visible = false;
    }


    private void cDeleteObject(DListItem item)
    {

        // Arms the toolbar Delete button with this row; nothing is destroyed until that button is
        // pressed.
        deleteButton.tagObject = item;
        deleteButton.Visible = true;
    }

    private void cOpenObject(DListItem item)
    {
        DLog.Log("open");
    }

    private void cOpenChildObject(DListItem item)
    {
        DisableDeleteButton();
        // Descends into the row's object, so FillList then shows its children.
        currentTransform = (Transform)item.tagObject;
        FillList();
    }


}
