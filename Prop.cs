/*
 * Resets a prop by turning it about z to its chunk's rotation, in degrees.
 */
using UnityEngine;

public class Prop : MonoBehaviour
{
	void Awake()
	{
	}
	
    // Update is called once per frame
    void Update ()
	{
    }
	
	public void SetSpriteSheet(tk2dSpriteCollectionData collection)
	{
	}
	
	public void Reset(LevelChunk chunk)
	{
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, chunk.rotation));
	}
}
