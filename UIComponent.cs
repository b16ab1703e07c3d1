/*
 * Base for UI elements that are shown or hidden by switching every renderer under them on or off.
 * The renderer list is gathered in Start, so Show and Hide do nothing before then. Enable and
 * Disable are empty hooks.
 */
using UnityEngine;

public class UIComponent : MonoBehaviour 
{
	private Renderer[] renderers;

	protected virtual void Start ()
	{
		renderers = GetComponentsInChildren<Renderer>();
	}
	
	protected virtual void Update ()
	{
		
	}
	
	public virtual void Show ()
	{
		if (renderers != null)
		{
			foreach (Renderer r in renderers)
			{
				r.enabled = true;
			}
		}
	}
	
	public virtual void Hide ()
	{
		if (renderers != null) 
		{
			foreach (Renderer r in renderers)
		    {
				r.enabled = false;
			}
		}
	}
	
	public virtual void Disable ()
	{
		
	}
	
	public virtual void Enable ()
	{
	}
}
