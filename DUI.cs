/*
 * Keeps an element's rectangle in screen units with the origin at top-left and y growing downward,
 * and turns it into a Unity local position whenever X or Y changes. Depth is stored in the
 * transform's z. Showing or hiding combines the element's own flag with its view controller's,
 * then pushes the result down the transform tree to renderers and colliders.
 */
using UnityEngine;

public class DUI : MonoBehaviour
{
	public object tagObject = null;
	public string tagString = null;
	
	private bool visible = true;
	private bool disabled = false;

	virtual public bool Visible
	{
		set
		{
			visible = value;
			UpdateVisibility();
		}

		get { return visible; }
	}

	virtual public bool Disabled
	{
		set
		{
			disabled = value;
		}

		get { return disabled; }
	}
	
	/// <summary>
	/// Assigning goes through X and Y, so the transform moves; width and height only change the
	/// stored rect.
	/// </summary>
	virtual public Rect Rect
	{
		set
		{
			X = value.x;
			Y = value.y;
			Width = value.width;
			Height = value.height;
		}
		
		get { return rect; }
	}
	
	virtual public Vector2 Size
	{
		set
		{
			Width = value.x;
			Height = value.y;
		}

		get { return new Vector2(Width, Height); }
	}
	
	virtual public float X
	{
		set {
			rect.x = value;
			UpdatePosition();
		}
		
		get { return rect.x; }
	}
	
	virtual public float Y
	{
		set {
			rect.y = value;
			UpdatePosition();
		}
		
		get { return rect.y; }
	}

	virtual public float Width
	{
		set { rect.width = value;  }
		
		get { return rect.width; }
	}

	virtual public float Height
	{
		set { rect.height = value;  }
		
		get { return rect.height; }
	}

	/// <summary>
	/// Derived from the top-left corner: setting center (100, 50) on a 40x20 element gives X=80,
	/// Y=40.
	/// </summary>
	virtual public Vector2 Center
	{
		set
		{
			X = value.x - Width * 0.5f;
			Y = value.y - Height * 0.5f;
		}
		
		get { return new Vector2( X + Width * 0.5f, Y + Height * 0.5f ); }
	}
	
	public float Layer
	{
		get { return transform.localPosition.z; }
		set { transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, value); }
	}

	public DSys dSys
	{
		get { return DSys.Instance; }
	}
	
	public DUI parent
	{
		get
		{
			return (transform.parent == null) ? null : transform.parent.GetComponent<DUI>();
		}
	}

	public DViewController viewController
	{
		get
		{
			return DSys.InstanceFromParent<DViewController>(transform);
		}
	}


	protected Rect rect;

	protected bool init = false;
	

	virtual public void Init()
	{
	}

	//to be overriden to init children that's been transfered by an AppendChild
	virtual public void Build()
	{
	}
	
	
	
	#region private methods
	
	/// <summary>
	/// With no DUI parent the origin moves to screen center, so on an 800x600 screen X=100, Y=50
	/// becomes local (-300, 250); under a DUI parent only Y is negated.
	/// </summary>
	public void UpdatePosition()
	{
		Vector3 localPos = transform.localPosition;
		
		if( parent == null )
		{
			localPos.x = X - dSys.screen.Width * 0.5f;
			localPos.y = -Y + dSys.screen.Height * 0.5f;
		}
		else
		{
			localPos.x = X;
			localPos.y = -Y;
		}

		transform.localPosition = localPos;
	}
	
	/// <summary>
	/// Shown only while both this element and its view controller are visible.
	/// </summary>
	virtual public void UpdateVisibility()
	{
		bool isVisible = ( visible && viewController.Visible );
		setVisibility( transform, isVisible );
	}

	/// <summary>
	/// Every DUI met on the way down ANDs in its own flag, so a hidden descendant stays hidden when
	/// an ancestor is shown.
	/// </summary>
	static private void setVisibility( Transform transform, bool visible )
	{
		DUI dui = transform.GetComponent<DUI>();
		if( dui != null )
		{
			visible = ( visible && dui.Visible );
		}

		if( transform.renderer != null )
			transform.renderer.enabled = visible;

		if( transform.collider != null )
			transform.collider.enabled = visible;

		foreach( Transform child in transform )
			setVisibility( child, visible );
	}
	
	static private void setEnabled( Transform transform, bool enabled )
	{
		if( transform.renderer != null )
			transform.renderer.enabled = enabled;
		
		if( transform.collider != null )
			transform.collider.enabled = enabled;
		
		foreach( Transform child in transform )
			setEnabled( child, enabled );
	}
	
	#endregion
}
