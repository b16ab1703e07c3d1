/*
 * Browses device folders in a list below a toolbar: shortcut buttons jump to the data, documents,
 * cache or temp paths, one button moves up a folder, and tapping a folder descends into it. Every
 * navigation sets currentFolder and rebuilds the list through FillList, which puts subfolders
 * before files. Deleting takes two steps: a row's delete callback stores that row on the shared
 * toolbar Delete button and shows it, and pressing Delete removes the stored file and rebuilds the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class DFileView : DViewController
{
    /// <summary>
    /// Absolute folder being listed; every assignment ends it with a slash, which cFolderUp relies
    /// on.
    /// </summary>
    private string currentFolder = string.Empty;

    DList list;

    DButton deleteButton;

    public DFileView()
        : base()
    {

    }



    public override void CreateGUI()
    {
        base.CreateGUI();


        DToolbar toolbar = DGUI.Toolbar(0);
        view.AddUIItem(toolbar);

        toolbar.AddSpace(-2, DAlign.Left);

        // The back button reuses the right-end button sprite and turns its arrow icon half a turn
        // so it points left.
        DButton button = toolbar.AddButton(16, DSprite.SpriteId.Arrow2, cBack, DAlign.Left);
        button.Back.uv = DSprite.GetUV(DSprite.SpriteId.ButtonRight);
        button.Icon.transform.localRotation = Quaternion.Euler(0, 0, 180);
        toolbar.AddSpace(2, DAlign.Left);
        button = toolbar.AddButton(18, "Data", cData, DAlign.Left);
        button = toolbar.AddButton(18, "Docs", cDocs, DAlign.Left);
        button = toolbar.AddButton(20, "Cache", cCache, DAlign.Left);
        button = toolbar.AddButton(18, "Temp", cTemp, DAlign.Left);
        toolbar.AddSpace(2, DAlign.Left);
        button = toolbar.AddButton(16, DSprite.SpriteId.BackArrow, cFolderUp, DAlign.Left);
        button = toolbar.AddButton(16, DSprite.SpriteId.Refresh, cRefresh, DAlign.Left);

        // Padding is read when each button is added, so this changes only the Delete button's
        // height and Y, not the buttons already placed.
        toolbar.padding = 4;
        deleteButton = toolbar.AddButton(22, "Delete", cDelete, DAlign.Right);
        deleteButton.Text.scale *= 0.9f;
        deleteButton.normalColor = new Color(1, 0.3f, 0.3f, 1);
        deleteButton.downColor = new Color(0.7f, 0.3f, 0.3f, 1);

        // Starts hidden with no stored row; it only appears once a row's delete callback arms it.
        DisableDeleteButton();

        list = DGUI.List(new Rect(0, toolbar.Height, dSys.screen.Width, dSys.screen.Height - toolbar.Height));
        view.AddUIItem(list);
        list.Layer = 1.1f;



        // Opens the cache folder first so currentFolder holds a path before any toolbar action
        // uses it.
        cCache(null);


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

    private void cData(DButton b)
    {
        DisableDeleteButton();
        currentFolder = DSys.DataPath + "/";
        FillList();
    }

    private void cDocs(DButton b)
    {
        DisableDeleteButton();
        currentFolder = DSys.DocumentPath + "/";
        FillList();
    }

    private void cCache(DButton b)
    {
        DisableDeleteButton();
        currentFolder = DSys.CachePath + "/";
        FillList();
    }

    private void cTemp(DButton b)
    {
        DisableDeleteButton();
        currentFolder = DSys.TempPath + "/";
        FillList();
    }

    private void cFolderUp(DButton b)
    {
        DisableDeleteButton();
        // Drops the trailing slash and finds the previous one: "/a/b/" gives "/a/b" and index 2,
        // so the folder becomes "/a/". At "/" the search returns -1 and nothing changes.
        int lastFolder = currentFolder.Substring(0, currentFolder.Length - 1).LastIndexOf("/");
        if (lastFolder > -1)
        {
            currentFolder = currentFolder.Substring(0, lastFolder + 1);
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

        string[] folders = Directory.GetDirectories(currentFolder);
        for (int i = 0; i < folders.Length; i++)
        {
            DListItem item = list.AddItem(Path.GetFileName(folders[i]), folders[i], null, cOpenFolder);
            item.tagString = folders[i];
        }

        string[] files = Directory.GetFiles(currentFolder);
        // Only the first 100 files get rows; folders are not capped.
        int size = Mathf.Min(100, files.Length);
        for (int i = 0; i < size; i++)
        {
            long length = new System.IO.FileInfo(files[i]).Length;
            // Size is shown in kilobytes with up to two decimals, so 1536 bytes shows as "1.5 kb".
            float value = (float)length / 1024;
            string info = value.ToString("0.##") + " kb";
            DListItem item = list.AddItem(Path.GetFileName(files[i]), info, cDeleteFile, cOpenFile);
            item.tagString = files[i];
        }

    }

    private void cDelete(DButton b)
    {
        // Presses do nothing while no row is stored, as after DisableDeleteButton.
        if (b.tagObject is DListItem)
            DeleteListItem((DListItem)b.tagObject);
        DisableDeleteButton();
    }

    private void DeleteListItem(DListItem item)
    {
        // The list is rebuilt whether or not the delete succeeds; a failure is only logged.
        try
        {
            DLog.Log("Delete file");
            File.Delete(item.tagString);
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


    private void cDeleteFile(DListItem item)
    {
        deleteButton.tagObject = item;
        deleteButton.Visible = true;
    }

    private void cOpenFile(DListItem item)
    {
        DLog.Log("open");
        // The extension is taken after the last dot of the lowercased path, so "Photo.PNG" yields
        // "png" and opens the image view; any other extension does nothing.
        string ext = item.tagString.ToLower();

        int lastIndex = ext.LastIndexOf(".");
        if (lastIndex > -1)
            ext = ext.Substring(lastIndex + 1);
        else
            ext = string.Empty;

        if (ext.Equals("png"))
        {
            dSys.ShowView("ImageView");
        }
    }

    private void cOpenFolder(DListItem item)
    {
        DisableDeleteButton();
        // tagString holds the full folder path without a trailing slash, so one is appended here.
        currentFolder = item.tagString + "/";
        FillList();
    }


}
