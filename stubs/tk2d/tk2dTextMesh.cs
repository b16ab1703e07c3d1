// Stand-in for 2D Toolkit's tk2dTextMesh (a text label): keeps its text, color and scale; Commit draws
// nothing, and the size of a string is estimated as one scale unit per character.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public void Commit()
	{
	}

	public Vector2 GetMeshDimensionsForString(string str)
	{
		return new Vector2(str.Length * scale.x, scale.y);
	}
}
