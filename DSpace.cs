/*
 * A DUI subclass that declares no members of its own.
 */
using UnityEngine;

public class DSpace : DUI
{
    public DSpace() { }
}
