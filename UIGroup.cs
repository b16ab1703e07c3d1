/*
 * Shows or hides a whole UI subtree: it calls Show or Hide on each child UIComponent and also
 * toggles every renderer directly. It runs in edit mode too, and with CenterToScreen it moves
 * itself to the screen centre each frame. The child lists are gathered in Start, with one retry on
 * the first Update if either list is still null.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIGroup : MonoBehaviour 
{
	public enum PlacementMode
	{
		Free,
		CenterToScreen,
	}
	
	private UIComponent[] childrenComponents;
	private Renderer[] renderers;
	
	public PlacementMode placementMode;
	
	private bool retryFindChildrenDone = false;

	public bool IsVisible { get; private set; }

	void Start () 
	{
		childrenComponents = GetComponentsInChildren<UIComponent>();
		renderers = GetComponentsInChildren<Renderer>();
		retryFindChildrenDone = false;
	}
	
	void Update () 
	{
		if (!retryFindChildrenDone) 
		{
			if (childrenComponents == null)
			{
				childrenComponents = GetComponentsInChildren<UIComponent>();
			}
			if (renderers == null)
			{
				renderers = GetComponentsInChildren<Renderer>();
			}
			retryFindChildrenDone = true;
		}
		
		switch (placementMode) 
		{
		case PlacementMode.CenterToScreen:
			// Uses half the screen width and height in pixels as local coordinates, at a fixed
			// depth of 10.
			transform.localPosition = new Vector3(Screen.width*0.5f, Screen.height*0.5f, 10f);
			break;
		}
	}
	
	public void SetVisibility (bool visible)
	{
		IsVisible = visible;
		if (childrenComponents != null)
		{
			foreach (UIComponent c in childrenComponents)
			{
				if (!visible)
				{
				 	c.Hide();
				}
				else 
				{
					c.Show();
				}
			}
		}
		
		if (renderers != null) 
		{
			foreach (Renderer r in renderers) 
			{
				// Because this sets every renderer directly, it also overrides renderers of
				// children that were hidden or shown one by one.
				r.enabled = visible;
			}
		}
	}
}
