/*
 * An empty view controller whose constructor only calls the base constructor.
 */
using UnityEngine;

public class DObjectView : DViewController
{

    public DObjectView()
        : base()
    {
    }
}
