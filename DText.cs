/*
 * Builds a mesh of one textured quad per character from DFont glyph cells, laying lines out left
 * to right and moving down at each newline. It then shifts the whole block so the chosen alignment
 * point sits at the local origin. Arrays are reused when their sizes match, and Build must run
 * again after text, scale, spacing or alignment change.
 */
using UnityEngine;

public class DText : MonoBehaviour {

	public string text;
	public float scale;

	public Vector2 spacing;

	public Color color;
	public DAlign align;

	
	private bool init;

	public DText () {
		scale = 1;
		color = Color.white;
		spacing = Vector2.zero;
	}

	public void Init() {
		if (init) {
			return;
		}
		init = true;
		Build ();
	}
	
	void Start () {
		Init ();
	}
	
	void Update () {
	
	}

	public void SetColor(Color color_) {
		color = color_;
		MeshFilter mf = GetComponent<MeshFilter>();
		Mesh mesh = mf.mesh;
		Color[] colors = mesh.colors;
		for (int i = 0; i < colors.Length; ++i) {
			colors[i] = color;
		}
		mesh.colors = colors;
	}
	
	public void Build() {
		MeshFilter mf = GetComponent<MeshFilter> ();
		if (mf == null) {
			mf = gameObject.AddComponent<MeshFilter> ();
		}
		
		if (renderer == null) {
			gameObject.AddComponent<MeshRenderer>();
		}
		
		if (renderer.material == null || renderer.material.mainTexture == null) {
			renderer.material = DSys.Instance.Material;
		}
		
		Mesh mesh = mf.mesh;
		if (mesh == null || DSys.EditMode) {
			mesh = new Mesh ();
			mf.mesh = mesh;
		}

		int count = text.Length;

		Vector3[] vertices = mesh.vertices;
		int[] triangles = mesh.triangles;
		Vector2[] uv = mesh.uv;
		Color[] colors = mesh.colors;

		// Arrays are sized from the full string, newlines included, so character i owns vertices
		// 4i..4i+3 whether or not it draws.
		if (vertices.Length != count * 4) {
			vertices = new Vector3[count * 4];
		}

		// A null triangles array marks that the index count is unchanged, so the existing indices
		// are kept and the mesh is not cleared below.
		if (triangles.Length != count * 6) {
			triangles = new int[count * 6];
		} else {
			triangles = null;
		}

		if (uv.Length != count * 4) {
			uv = new Vector2[count * 4];
		}

		if (colors.Length != count * 4) {
			colors = new Color[count * 4];
		}

		// Vertices run top-left, top-right, bottom-right, bottom-left, so each quad splits into
		// triangles 0,1,2 and 0,2,3.
		if (triangles != null) {
			for (int i = 0; i < count; ++i) {
				triangles[i * 6 + 0] = i * 4 + 0;
				triangles[i * 6 + 1] = i * 4 + 1;
				triangles[i * 6 + 2] = i * 4 + 2;
				triangles[i * 6 + 3] = i * 4 + 0;
				triangles[i * 6 + 4] = i * 4 + 2;
				triangles[i * 6 + 5] = i * 4 + 3;
			}
		}

		Rect box;
		float x = 0;
		float y = 0;
		float w;
		float h = DFont.Height * scale;
		box = new Rect ();
		for (int i = 0; i < count; ++i) {
			if (text[i] == '\n') {
				y -= DFont.Height * scale + spacing.y * scale;
				x = 0;
				continue;
			}


			Rect rect = DFont.CharUV(text[i]);

			uv[i * 4 + 0] = new Vector2 (rect.x, rect.y + rect.height);
			uv[i * 4 + 1] = new Vector2 (rect.x + rect.width, rect.y + rect.height);
			uv[i * 4 + 2] = new Vector2 (rect.x + rect.width, rect.y);
			uv[i * 4 + 3] = new Vector2 (rect.x, rect.y);

			w = DFont.Width * scale;
			vertices [i * 4 + 0] = new Vector3 (x, y, 0);
			vertices [i * 4 + 1] = new Vector3 (x + w, y, 0);
			vertices [i * 4 + 2] = new Vector3 (x + w, y - h, 0);
			vertices [i * 4 + 3] = new Vector3 (x, y - h, 0);

			// During the loop, box.width and box.height hold the largest right and bottom edges,
			// and they become sizes after the loop; for "AB" at scale 1 they reach 46 and 48.
			if (i == 0) {
				box = new Rect(x, -y, x + w, -(y - h));
			} else {
				box.x = Mathf.Min (box.x, x);
				box.y = Mathf.Min (box.y, -y);
				box.width = Mathf.Max (box.width, x + w);
				box.height = Mathf.Max (box.height, -(y - h));
			}
			x += w + spacing.x * scale;
		}
		box.width = box.width - box.x;
		box.height = box.height - box.y;
		
		Vector3 align = Vector3.zero;
		switch (this.align) {
		case DAlign.Top:
			align = new Vector3(box.width * 0.5f, 0, 0);
			break;
		case DAlign.TopRight:
			align = new Vector3(box.width, 0, 0);
			break;
		case DAlign.Left:
			align = new Vector3(0, -box.height * 0.5f, 0);
			break;
		case DAlign.Center:
			align = new Vector3(box.width * 0.5f, -box.height * 0.5f, 0);
			break;
		case DAlign.Right:
			align = new Vector3(box.width, -box.height * 0.5f, 0);
			break;
		case DAlign.BottomLeft:
			align = new Vector3(0, -box.height, 0);
			break;
		case DAlign.Bottom:
			align = new Vector3(box.width * 0.5f, -box.height, 0);
			break;
		case DAlign.BottomRight:
			align = new Vector3(box.width, -box.height, 0);
			break;
		}

		// Moves the box's top-left to the origin, then subtracts the alignment; Center on "AB"
		// gives an offset of (23, -24), so x spans -23..23 and y 24..-24.
		for (int i = 0; i < vertices.Length; ++i) {
			vertices[i] -= new Vector3(box.x, -box.y) + align;
		}

		for (int i = 0; i < count * 4; ++i) {
			colors[i] = color;
		}

		if (triangles != null) {
			// Clearing drops the old index buffer before a vertex array of a different length is
			// assigned.
			mesh.Clear();
		}

		mesh.vertices = vertices;
		if (triangles != null) {
			mesh.triangles = triangles;
		}
		mesh.uv = uv;
		mesh.colors = colors;
	}

}
