/*
 * Keeps a background quad fixed relative to the main camera and scrolls its texture with world
 * position for parallax. Start sets the initial texture offset and places the layer once.
 */
using UnityEngine;

public class ParallaxLayer : MonoBehaviour
{
	public float textureRectInitialX;
	public float textureRectInitialY;
	float originalYOffset;
	public float yOffset;
	public Vector2 offset;
	Quad quad;
	public bool scrollHorizontally = true;
	public bool scrollVertically = true;
	public float horizontalScrollSpeed = 0.2f;
	public float verticalScrollSpeed = 0.2f;
	public int depth = 4;
	
    void Start ()
	{
		quad = GetComponent<Quad>();
		quad.textureRect.x = textureRectInitialX;
		quad.textureRect.y = textureRectInitialY;
		originalYOffset = yOffset;
		updatePosition();
    }
    
    void Update ()
	{
    }
	
	/// <summary>
	/// Runs after every Update, so the layer follows the camera's position for this frame.
	/// </summary>
	void LateUpdate()
	{
		updatePosition();
	}
	
	void updatePosition()
	{
		if(scrollHorizontally)
		{
			quad.textureRect.x = transform.position.x * horizontalScrollSpeed;
		}
		
		if(scrollVertically)
		{
			// Keeps the rect inside a 1024 px sheet, e.g. with height 256 y stays in 0 to 768.
			quad.textureRect.y = Mathf.Clamp(transform.position.y * verticalScrollSpeed, 0, 1024 - quad.textureRect.height);
		}
		
		// Depth sets the z distance from the camera, e.g. depth 4 gives 60.
		transform.position = Camera.main.transform.position + new Vector3(offset.x, offset.y - yOffset, (depth+2)*10);
	}
}
