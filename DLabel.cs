/*
 * A DUI subclass with no members of its own; DGUI.Label adds its text.
 */
using UnityEngine;

public class DLabel : DUI
{
    public DLabel() { }
}
