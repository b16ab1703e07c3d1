// Stand-in for the MeshCombineUtility of Unity's standard assets: merges mesh instances into one mesh.
// Each instance adds its mesh's vertices (through its matrix), normals, uv and colors, and the triangles
// of its submesh; plain triangle lists are written, never strips.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		var vertices = new List<Vector3>();
		var normals = new List<Vector3>();
		var uv = new List<Vector2>();
		var colors = new List<Color>();
		var triangles = new List<int>();
		bool hasNormals = false, hasUv = false, hasColors = false;

		foreach (MeshInstance combine in combines)
		{
			Vector3[] meshVertices = combine.mesh.vertices;
			Vector3[] meshNormals = combine.mesh.normals;
			Vector2[] meshUv = combine.mesh.uv;
			Color[] meshColors = combine.mesh.colors;
			int count = meshVertices.Length;
			bool withNormals = Has(meshNormals, count), withUv = Has(meshUv, count), withColors = Has(meshColors, count);
			hasNormals |= withNormals;
			hasUv |= withUv;
			hasColors |= withColors;

			int offset = vertices.Count;
			for (int i = 0; i < count; i++)
			{
				vertices.Add(combine.transform.MultiplyPoint(meshVertices[i]));
				normals.Add(withNormals ? combine.transform.MultiplyVector(meshNormals[i]).normalized : Vector3.zero);
				uv.Add(withUv ? meshUv[i] : Vector2.zero);
				colors.Add(withColors ? meshColors[i] : Color.white);
			}
			foreach (int index in combine.mesh.GetTriangles(combine.subMeshIndex))
			{
				triangles.Add(index + offset);
			}
		}

		Mesh result = new Mesh();
		result.vertices = vertices.ToArray();
		if (hasNormals)
		{
			result.normals = normals.ToArray();
		}
		if (hasUv)
		{
			result.uv = uv.ToArray();
		}
		if (hasColors)
		{
			result.colors = colors.ToArray();
		}
		result.triangles = triangles.ToArray();
		return result;
	}

	static bool Has(Array values, int count)
	{
		return values != null && values.Length == count;
	}
}
