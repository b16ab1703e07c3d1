/*
 * Static factory that creates a named GameObject, adds a DUI component and sets its position and
 * size from a Rect, a point or a y value. The overloads without a Transform parameter parent the
 * new object under currentView, which must be assigned first. Buttons and labels start at local z
 * -1, while boxes, toolbars and lists start at +1. DInput.IsInHits treats the smaller z as
 * front-most.
 */
using UnityEngine;

public class DGUI
{
    public static DViewController currentView;

    public static Color backColor = Color.white;
    public static Color contentColor = new Color(0.95f, 0.95f, 0.95f, 0.8f);

    public static DButton Button(Transform transform, Rect rect)
    {
        GameObject obj = new GameObject("Button");
        obj.transform.parent = transform;
        obj.transform.localPosition = new Vector3(0, 0, -1);

        DButton button = obj.AddComponent<DButton>();
        button.X = rect.x;
        button.Y = rect.y;
        button.Width = rect.width;
        button.Height = rect.height;

        return button;
    }
    public static DBox Box(Transform transform, Rect rect)
    {
        GameObject obj = new GameObject("Box");
        obj.transform.parent = transform;
        obj.transform.localPosition = new Vector3(0, 0, 1);

        DBox box = obj.AddComponent<DBox>();
        box.X = rect.x;
        box.Y = rect.y;
        box.Width = rect.width;
        box.Height = rect.height;

        return box;
    }

    public static DButton Button(Rect rect, string title)
    {
        GameObject obj = new GameObject("Button");
        obj.transform.parent = currentView.transform;
        obj.transform.localPosition = new Vector3(0, 0, -1);

        DButton button = obj.AddComponent<DButton>();
        button.X = rect.x;
        button.Y = rect.y;
        button.Width = rect.width;
        button.Height = rect.height;
        // The text is created after Width and Height are set, so it is centered on the final size.
        button.Text.text = title;

        return button;
    }
    public static DLabel Label(Vector2 point, string text)
    {
        GameObject obj = new GameObject("Label");
        obj.transform.parent = currentView.transform;
        obj.transform.localPosition = new Vector3(0, 0, -1);

        DLabel label = obj.AddComponent<DLabel>();
        label.X = point.x;
        label.Y = point.y;
        // The text lives on a DText added to the label's own object rather than on a child.
        obj.AddComponent<DText>().text = text;

        return label;
    }

    public static DToolbar Toolbar(float y)
    {
        GameObject obj = new GameObject("Toolbar");
        obj.transform.parent = currentView.transform;
        obj.transform.localPosition = new Vector3(0, 0, 1);

        DToolbar toolbar = obj.AddComponent<DToolbar>();
        // Spans the full visible width in world units as DScreen computes it from the camera; the
        // height is fixed at 20.
        toolbar.Width = currentView.dSys.screen.Width;
        toolbar.Height = 20;
        toolbar.X = 0;
        toolbar.Y = y;

        return toolbar;
    }
    public static DList List(Rect rect)
    {
        GameObject obj = new GameObject("List");
        obj.transform.parent = currentView.transform;
        obj.transform.localPosition = new Vector3(0, 0, 1);

        DList list = obj.AddComponent<DList>();
        list.Width = rect.width;
        list.Height = rect.height;
        list.X = rect.x;
        list.Y = rect.y;

        return list;
    }
}
