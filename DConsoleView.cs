/*
 * An empty view controller whose constructor only calls the base constructor.
 */
using UnityEngine;

public class DConsoleView : DViewController
{

    public DConsoleView()
        : base()
    {
    }
}
