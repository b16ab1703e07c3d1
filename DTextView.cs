/*
 * A view with no behaviour beyond DView; its constructor only calls the base one.
 */
using UnityEngine;

public class DTextView : DView
{

    public DTextView()
        : base()
    {
    }
}
