// Stand-in for 2D Toolkit's tk2dSpriteCollectionData (a built sprite sheet): a sprite's id is the index
// of its name in spriteNames.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public string[] spriteNames = new string[0];

	public int GetSpriteIdByName(string name)
	{
		return Array.IndexOf(spriteNames, name);
	}
}
