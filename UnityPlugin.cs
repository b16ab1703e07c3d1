/*
 * Base for plugin components: subclasses override Available to report three platform flags and
 * Initialize to set themselves up.
 */
using UnityEngine;

public class UnityPlugin : MonoBehaviour
{
    [HideInInspector]
    public bool iosEnabled;

    [HideInInspector]
    public bool androidEnabled;

    [HideInInspector]
    public bool webEnabled;

    public virtual bool[] Available
    {
        get
        {
            return new bool[] { true, true, true };
        }
    }

    public virtual void Initialize()
    {
    }
}
