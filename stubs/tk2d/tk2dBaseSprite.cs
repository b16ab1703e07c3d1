// Stand-in for 2D Toolkit's tk2dBaseSprite (the sprite base class): keeps its color, scale, sprite id and
// collection; nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int spriteId;
	public tk2dSpriteCollectionData collection;

	public int GetSpriteIdByName(string name)
	{
		return collection != null ? collection.GetSpriteIdByName(name) : -1;
	}

	public Bounds GetBounds()
	{
		return new Bounds(transform.position, scale);
	}
}
