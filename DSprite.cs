/*
 * Builds a flat, colored mesh for one sprite cut from the shared 512-pixel atlas: a single quad, a
 * horizontal strip whose end caps keep their size while the middle stretches, or a nine-slice
 * grid. Build converts the pixel rect in uv to 0..1 texture coordinates, lays out a vertex grid
 * with y growing downward as negative, then shifts the mesh by the alignment offset. It must run
 * again after uv, size, scale, align or type change, while SetColor only repaints vertex colors.
 */
using UnityEngine;

public class DSprite : MonoBehaviour {
	public enum Type {
		OneSegment,
		ThreeSegmentHorizontal,
		NineSegment
	}

	public enum SpriteId {
		Rect,
		Plus,
		Minus,
		X,
		Arrow,
		DoubleArrow,
		Arrows,
		Menu,
		Gear,
		Ok,
		Lock,
		Unlock,
		Pause,
		Search,
		Puzzle,
		Arrow2,
		BackArrow,
		Cursor,
		Circle,
		Play,
		Clock,
		Atom,
		Lamp,
		Web,
		No,
		Film,
		Circle2,
		Bubble,
		Drop,
		Menu2,
		Image,
		File,
		Text,
		Folder,
		Hide,
		Refresh,
		Refresh2,
		Unity,
		Transparent,
		Loading,
		Back1,
		Back2,
		Button1,
		ButtonLeft,
		ButtonMiddle,
		ButtonRight,
		ButtonBack,
		BarBack,
		Progress,
		Bar,
		Back3,
		ButtonRedDot,
		ButtonBlueDot,
		ButtonGreenDot
	}

	public Type type;
	public Rect uv;

	/// <summary>
	/// Pixel rects in atlas space with a top-left origin, looked up by each SpriteId member's
	/// position, so this list and the enum must keep the same order and length.
	/// </summary>
	public static Rect[] spriteUvs = {
		new Rect (0, 245, 32, 32),
		new Rect (33, 245, 32, 32),
		new Rect (66, 245, 32, 32),
		new Rect (99, 245, 32, 32),
		new Rect (132, 245, 32, 32),
		new Rect (165, 245, 32, 32),
		new Rect (198, 245, 32, 32),
		new Rect (231, 245, 32, 32),
		new Rect (264, 245, 32, 32),
		new Rect (297, 245, 32, 32),
		new Rect (330, 245, 32, 32),
		new Rect (363, 245, 32, 32),
		new Rect (396, 245, 32, 32),
		new Rect (429, 245, 32, 32),
		new Rect (462, 245, 32, 32),
		new Rect (0, 278, 32, 32),
		new Rect (33, 278, 32, 32),
		new Rect (66, 278, 32, 32),
		new Rect (99, 278, 32, 32),
		new Rect (132, 278, 32, 32),
		new Rect (165, 278, 32, 32),
		new Rect (198, 278, 32, 32),
		new Rect (231, 278, 32, 32),
		new Rect (264, 278, 32, 32),
		new Rect (297, 278, 32, 32),
		new Rect (330, 278, 32, 32),
		new Rect (363, 278, 32, 32),
		new Rect (396, 278, 32, 32),
		new Rect (429, 278, 32, 32),
		new Rect (462, 278, 32, 32),
		new Rect (0, 311, 32, 32),
		new Rect (33, 311, 32, 32),
		new Rect (66, 311, 32, 32),
		new Rect (99, 311, 32, 32),
		new Rect (132, 311, 32, 32),
		new Rect (165, 311, 32, 32),
		new Rect (198, 311, 32, 32),
		new Rect (231, 311, 32, 32),
		new Rect (0, 344, 64, 64),
		new Rect (65, 344, 64, 64),
		new Rect (130, 344, 32, 64),
		new Rect (163, 344, 32, 64),
		new Rect (196, 344, 54, 54),
		new Rect (251, 344, 54, 54),
		new Rect (306, 344, 54, 54),
		new Rect (361, 344, 54, 54),
		new Rect (416, 344, 75, 54),
		new Rect (0, 409, 78, 52),
		new Rect (79, 409, 78, 52),
		new Rect (158, 409, 52, 52),
		new Rect (211, 399, 54, 54),
		new Rect (266, 399, 32, 32),
		new Rect (299, 399, 32, 32),
		new Rect (332, 399, 32, 32)
	};

	/// <summary>
	/// Only copies the atlas rect into uv; the mesh changes on the next Build.
	/// </summary>
	public SpriteId spriteId {
		set {
			uv = GetUV (value);
		}
	}

	public Vector2 size;
	public float scale;
	public DAlign align;
	public Color color;

	private bool init;

	public DSprite () {
		size = Vector2.one;
		scale = 1;
		color = Color.white;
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

	/// <summary>
	/// Sets size to the largest box with the sprite's aspect ratio inside size_ times scale_; for a
	/// 64×32 sprite (ratio 2) in a 100×100 box at scale 1, 2 is above 1, so width wins and size
	/// becomes 100×50.
	/// </summary>
	public void Fit(Vector2 size_, float scale_) {
		float aspectRatio = uv.width / uv.height;
		float currentRatio = size_.x / size_.y;
		if (aspectRatio <= currentRatio) {
			// fit to height
			size.y = size_.y * scale_;
			size.x = size.y * aspectRatio;
		} else {
			// fit to width
			size.x = size_.x * scale_;
			size.y = size.x * (uv.height/uv.width);
		}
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

		// In edit mode a fresh mesh is made each time; otherwise the existing mesh and its arrays
		// are reused and reallocated only when the vertex or index count does not fit the chosen
		// type.
		Mesh mesh = mf.mesh;
		if (mesh == null || DSys.EditMode) {
			mesh = new Mesh ();
			mf.mesh = mesh;
		}

		Vector3[] vertices = mesh.vertices;
		int[] triangles = mesh.triangles;
		Vector2[] uv = mesh.uv;
		Color[] colors = mesh.colors;

		// Fraction of the sprite's width and height kept as a fixed border on each side, used for
		// both vertices and UVs so the caps are not stretched; for a 32-pixel sprite at scale 1 a
		// cap is 12.16 units wide.
		float ratio = 0.38f;

		Rect uv01 = UvToUv01 (this.uv, DSys.TextureWidth, DSys.TextureHeight);

		switch (type) {
		case Type.OneSegment:
			if (vertices.Length != 4 || triangles.Length != 6) {
				vertices = new Vector3[4];
				triangles = new int[6];
				colors = new Color[4];
				uv = new Vector2[4];
			}

			SetTriangles(triangles);
			SetUV(uv, 0, uv01);
			SetVertices (vertices, 0, new Rect(0, 0, size.x, size.y), Vector3.zero, 0);
			break;
		case Type.ThreeSegmentHorizontal:
			if (vertices.Length != 8 || triangles.Length != 18) {
				vertices = new Vector3[8];
				triangles = new int[18];
				colors = new Color[8]; 
				uv = new Vector2[8];
			}

			// Two rows of four vertices give three quads across: vertex i sits in column i%4 and
			// row i/4, and y is negated so the second row lies below the first.
			SetTriangles (triangles, 3, 1);

			float[] segmentsX = new float[] {
				0,
				this.uv.width * ratio * scale,
				size.x - this.uv.width * ratio * scale,
				size.x
			};
			float[] segmentsY = new float[] { 0, size.y };
			for (int i = 0; i < vertices.Length; ++i) {
				vertices[i] = new Vector3(segmentsX[(i % 4)], -segmentsY[(int)(i / 4f)], 0);
			}
			segmentsX = new float[] {
				uv01.x,
				uv01.x + uv01.width * ratio,
				uv01.x + uv01.width - uv01.width * ratio ,
				uv01.x + uv01.width
			};
			segmentsY = new float[] { uv01.y, uv01.y + uv01.height};
			for (int i = 0; i < vertices.Length; ++i) {
				// UV rows are read in reverse, 1 minus the row, because texture v grows upward
				// while the vertex rows go down.
				uv[i] = new Vector2(segmentsX[(i % 4)], segmentsY[1 - (int)(i / 4f)]);
			}

			break;
		case Type.NineSegment:
			if (vertices.Length != 16 || triangles.Length != 54) {
				vertices = new Vector3[16];
				triangles = new int[54];
				colors = new Color[16];
				uv = new Vector2[16];
			}

			// A 4×4 vertex grid yields nine quads and 54 indices; the corners keep a fixed size
			// while the edges and center stretch with size.
			SetTriangles (triangles, 3, 3);

			segmentsX = new float[] {
				0,
				this.uv.width * ratio * scale,
				size.x - this.uv.width * ratio * scale,
				size.x
			};
			
			segmentsY = new float[] {
				0,
				this.uv.height * ratio * scale,
				size.y - this.uv.height * ratio * scale,
				size.y
			};
			
			for (int i = 0; i < vertices.Length; ++i) {
				vertices[i] = new Vector3(segmentsX[(i % 4)], -segmentsY[(int)(i / 4f)], 0);
			}
			
			segmentsX = new float[] {
				uv01.x,
				uv01.x + uv01.width * ratio,
				uv01.x + uv01.width - uv01.width * ratio ,
				uv01.x + uv01.width
			};
			
			segmentsY = new float[] {
				uv01.y,
				uv01.y + uv01.height * ratio,
				uv01.y + uv01.height - uv01.height * ratio,
				uv01.y + uv01.height
			};
			
			for (int i = 0; i < vertices.Length; ++i) {
				uv[i] = new Vector2(segmentsX[(i % 4)], segmentsY[3 - (int)(i / 4f)]);
			}
			
			break;
		}

		// Alignment is measured from the top-left in positive units, so it is applied as a
		// negative x and positive y shift; Center on a 100×40 sprite moves the mesh by (-50, 20),
		// so it spans -50..50 by -20..20.
		Vector2 alignment = Alignment (size, align);
		MoveVertices (vertices, new Vector2 (-alignment.x, alignment.y));

		for (int i = 0; i < colors.Length; ++i) {
			colors[i] = color;
		}

		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uv;
		mesh.colors = colors;
	}	

	public static Rect GetUV(SpriteId i) {
		return spriteUvs [(int)i];
	}

	public static Rect GetUV(int i) {
		return spriteUvs [i];
	}

	/// <summary>
	/// Converts a top-left pixel rect to bottom-left 0..1 coordinates by flipping y: for (0, 245,
	/// 32, 32) on 512×512, w and h are 0.0625 and y is 1 - 0.0625 - 0.4785 = 0.459.
	/// </summary>
	static public Rect UvToUv01 (Rect uv, int width, int height) {
		float w = uv.width / width;
		float h = uv.height / height;
		float x = uv.x / width;
		float y = 1 - h - uv.y / height;
		return new Rect (x, y, w, h);
	}

	/// <summary>
	/// Builds two triangles per four vertices in the SetVertices corner order (top-left, top-right,
	/// bottom-left, bottom-right) from corners 0,1,3 and 0,3,2, with the quad count taken as the
	/// array length over six.
	/// </summary>
	public static void SetTriangles(int[] triangles) {
		int count = (int)(triangles.Length / 6f);
		for (int i = 0; i < count; ++i) {
			int ti = i * 6;
			triangles[ti] = i * 4;
			triangles[ti + 1] = i * 4 + 1;
			triangles[ti + 2] = i * 4 + 3;
			triangles[ti + 3] = i * 4;
			triangles[ti + 4] = i * 4 + 3;
			triangles[ti + 5] = i * 4 + 2;
		}
	}

	/// <summary>
	/// With segmentsX+1 vertices per row, i is a cell's top-left vertex and o its bottom-right; for
	/// segmentsX 3, cell 1 of row 0 gives i=1 and o=6, so triangles 1,2,6 and 1,6,5.
	/// </summary>
	public static void SetTriangles(int[] triangles, int segmentsX, int segmentsY) {
		int tri = 0;
		for (int y = 0; y < segmentsY; ++y) {
			for (int x = 0; x < segmentsX; ++x) {
				int i = (segmentsX + 1) * y + x;
				int o = (segmentsX + 1) * (y + 1) + 1 + x;
				triangles[tri * 6 + 0] = i;
				triangles[tri * 6 + 1] = i + 1;
				triangles[tri * 6 + 2] = o;
				triangles[tri * 6 + 3] = i;
				triangles[tri * 6 + 4] = o;
				triangles[tri * 6 + 5] = o - 1;
				++tri;
			}
		}
	}

	/// <summary>
	/// Writes the four corners of quad number index with rect y pointing down, rotates them about
	/// the local origin by angle degrees, then offsets them by position.
	/// </summary>
	static public void SetVertices(Vector3[] vertices, int index, Rect rect, Vector3 position, float angle) {
		index *= 4;
		vertices[index] = new Vector3(rect.x, -rect.y, 0);
		vertices[index + 1] = new Vector3(rect.x + rect.width, -rect.y, 0);
		vertices[index + 2] = new Vector3(rect.x, -rect.y - rect.height, 0);
		vertices[index + 3] = new Vector3(rect.x + rect.width, -rect.y - rect.height, 0);

		angle *= Mathf.Deg2Rad;
		float x, y;
		for (int i = 0; i < 4; ++i) {
			x = Mathf.Cos(angle) * vertices[index + i].x - Mathf.Sin(angle) * vertices[index + i].y;
			y = Mathf.Sin(angle) * vertices[index + i].x + Mathf.Cos(angle) * vertices[index + i].y;
			vertices[index + i] = new Vector3(x, y, vertices[index + i].z);
			vertices[index + i] += position;
		}
	}

	static public void MoveVertices(Vector3[] vertices, Vector3 movement) {
		for (int i = 0; i < vertices.Length; ++i) {
			vertices[i] += movement;
		}
	}

	static public void MoveVertices(Vector3[] vertices, Vector2 movement) {
		MoveVertices (vertices, new Vector3(movement.x, movement.y, 0));
	}
	
	/// <summary>
	/// Uses the SetVertices corner order, so the top corners take the higher v value, uv01.y plus
	/// height.
	/// </summary>
	public static void SetUV(Vector2[] uv, int index, Rect uv01) {
		index *= 4;
		uv[index] = new Vector2(uv01.x, uv01.y + uv01.height);
		uv[index + 1] = new Vector2(uv01.x + uv01.width, uv01.y + uv01.height);
		uv[index + 2] = new Vector2(uv01.x, uv01.y);
		uv[index + 3] = new Vector2(uv01.x + uv01.width, uv01.y);
	}

	/// <summary>
	/// Returns the anchor point measured from the sprite's top-left corner; any other value falls
	/// back to top-left.
	/// </summary>
	public static Vector2 Alignment(Vector2 size, DAlign align) {
		switch (align) {
		case DAlign.TopLeft:
			return new Vector2 (0, 0);
		case DAlign.Top:
			return new Vector2 (size.x * 0.5f, 0);
		case DAlign.TopRight:
			return new Vector2 (size.x, 0);
		case DAlign.Left:
			return new Vector2 (0, size.y * 0.5f);
		case DAlign.Center:
			return new Vector2 (size.x * 0.5f, size.y * 0.5f);
		case DAlign.Right:
			return new Vector2 (size.x, size.y * 0.5f);
		case DAlign.BottomLeft:
			return new Vector2 (0, size.y);
		case DAlign.Bottom:
			return new Vector2 (size.x * 0.5f, size.y);
		case DAlign.BottomRight:
			return new Vector2 (size.x, size.y);
		}
		return new Vector2(0, 0);
	}
}
