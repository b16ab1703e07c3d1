// Stand-in for the Unity engine's Mesh and MeshFilter (UnityEngine): the mesh keeps its arrays and
// bounds (one submesh); nothing is drawn. As in the engine, the arrays are copied in and out.
namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] vertexArray = new Vector3[0];
		Vector3[] normalArray = new Vector3[0];
		Vector2[] uvArray = new Vector2[0];
		Color[] colorArray = new Color[0];
		int[] triangleArray = new int[0];

		// The filter whose own copy this is (see MeshFilter.mesh).
		internal MeshFilter owner;

		public Bounds bounds { get; private set; }

		public int subMeshCount
		{
			get { return 1; }
		}

		public Vector3[] vertices
		{
			get { return Copy(vertexArray); }
			set { vertexArray = Copy(value); }
		}

		public Vector3[] normals
		{
			get { return Copy(normalArray); }
			set { normalArray = Copy(value); }
		}

		public Vector2[] uv
		{
			get { return Copy(uvArray); }
			set { uvArray = Copy(value); }
		}

		public Color[] colors
		{
			get { return Copy(colorArray); }
			set { colorArray = Copy(value); }
		}

		// Setting the triangles recalculates the bounds.
		public int[] triangles
		{
			get { return Copy(triangleArray); }
			set
			{
				triangleArray = Copy(value);
				RecalculateBounds();
			}
		}

		public int[] GetTriangles(int submesh)
		{
			return triangles;
		}

		public void Clear()
		{
			vertexArray = new Vector3[0];
			normalArray = new Vector3[0];
			uvArray = new Vector2[0];
			colorArray = new Color[0];
			triangleArray = new int[0];
			bounds = new Bounds();
		}

		// The box around every vertex.
		public void RecalculateBounds()
		{
			if (vertexArray.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 min = vertexArray[0], max = vertexArray[0];
			foreach (Vector3 v in vertexArray)
			{
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// Each vertex normal is the normalised sum of the (area weighted) normals of its triangles.
		public void RecalculateNormals()
		{
			normalArray = new Vector3[vertexArray.Length];
			for (int i = 0; i + 2 < triangleArray.Length; i += 3)
			{
				Vector3 a = vertexArray[triangleArray[i + 1]] - vertexArray[triangleArray[i]];
				Vector3 b = vertexArray[triangleArray[i + 2]] - vertexArray[triangleArray[i]];
				Vector3 n = new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
				for (int k = 0; k < 3; k++)
				{
					normalArray[triangleArray[i + k]] = normalArray[triangleArray[i + k]] + n;
				}
			}
			for (int i = 0; i < normalArray.Length; i++)
			{
				float length = normalArray[i].magnitude;
				normalArray[i] = length > 0f ? normalArray[i] * (1f / length) : normalArray[i];
			}
		}

		internal Mesh Instance()
		{
			Mesh copy = new Mesh { name = name + " Instance", vertexArray = vertexArray, normalArray = normalArray,
				uvArray = uvArray, colorArray = colorArray, triangleArray = triangleArray };
			copy.bounds = bounds;
			return copy;
		}

		static T[] Copy<T>(T[] array)
		{
			return array == null ? new T[0] : (T[])array.Clone();
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		// Reading mesh gives this filter its own copy of the shared mesh (a new mesh if there is none).
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null || sharedMesh.owner != this)
				{
					mesh = sharedMesh == null ? new Mesh() : sharedMesh.Instance();
				}
				return sharedMesh;
			}
			set
			{
				sharedMesh = value;
				if (value != null)
				{
					value.owner = this;
				}
			}
		}
	}
}
