// Stand-in for 2D Toolkit's tk2dSpriteCollection (a sprite collection's source object): points at the
// built collection data.
using UnityEngine;

public class tk2dSpriteCollection : MonoBehaviour
{
	public tk2dSpriteCollectionData spriteCollection;
}
