using UnityEngine;

// A textured quad, width wide and Height high, standing on its origin. Corners go top left, top
// right, bottom right, bottom left; textureCoordinates place each corner inside textureRect (0 to 1),
// and textureRect is in pixels from the top left of the material's texture.
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class Quad : MonoBehaviour
{
	public Rect textureRect = new Rect(0, 0, 128, 128);
	public Color[] cornerColors = new Color[] { Color.white, Color.white, Color.white, Color.white };
	public Vector2[] textureCoordinates = new Vector2[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) };
	public float width = 1;
	public float height = 1;

	private Mesh mesh;

	public float Height
	{
		get { return height; }
		set { height = value; }
	}

	void LateUpdate()
	{
		if (mesh == null)
		{
			mesh = new Mesh();
			GetComponent<MeshFilter>().mesh = mesh;
		}
		float textureWidth = 1, textureHeight = 1;
		try
		{
			textureWidth = renderer.sharedMaterial.mainTexture.width;
			textureHeight = renderer.sharedMaterial.mainTexture.height;
		}
		catch {}

		Vector3[] vertices = new Vector3[4];
		Vector2[] uv = new Vector2[4];
		for (int i = 0; i < 4; i++)
		{
			vertices[i] = new Vector3((i == 1 || i == 2 ? 0.5f : -0.5f) * width, i < 2 ? height : 0, 0);
			uv[i] = new Vector2((textureRect.x + textureCoordinates[i].x * textureRect.width) / textureWidth,
				(textureHeight - textureRect.y - (1 - textureCoordinates[i].y) * textureRect.height) / textureHeight);
		}
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.colors = cornerColors;
		mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
		mesh.RecalculateBounds();
	}
}
