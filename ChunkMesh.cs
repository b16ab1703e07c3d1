/*
 * Builds one textured quad per road chunk, hanging from the track surface down to -SCALE_Y, and
 * re-aims its right edge along the parent LevelChunk's rotation whenever RebuildMesh runs. Start
 * fills the vertex, index and UV arrays and gives the filter a new Mesh. RebuildMesh rewrites only
 * the two right-hand vertices in that kept vertex array. RebuildMesh returns early until the first
 * Update sets isInitialized, so the call at the end of Start does nothing and the first real
 * rebuild comes a frame later.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class ChunkMesh : MonoBehaviour
{
  private static float texCoordCounter = 0;
  private static float texSize = 32f / 384f;
  private LevelChunk chunk;
  private MeshFilter meshFilter;
  private MeshRenderer meshRenderer;

  private Vector3[] vertices;
  private int[] indices;
  private Vector2[] texcoords;

  //
  // MonoBehaviour events
  //

  void Awake()
  {
    useGUILayout = false;
  }

  private bool isInitialized;

  void Start()
  {
    chunk        = transform.parent.GetComponent<LevelChunk>();
    meshFilter   = GetComponent<MeshFilter>();
    meshRenderer = GetComponent<MeshRenderer>();

    var mesh     = new Mesh();

    vertices = new[] {
      new Vector3(0,                       chunk.level.trackMeshYOffset + 0f, 5),
      new Vector3(LevelChunk.SCALE_X * 0.2f, chunk.level.trackMeshYOffset + 0f, 5),
      new Vector3(LevelChunk.SCALE_X * 0.2f, -LevelChunk.SCALE_Y, 10),
      new Vector3(0,                       -LevelChunk.SCALE_Y, 10)
    };

    indices = new[] {
      0, 1, 2, 0, 2, 3
    };

    // The static counter advances once per Start, so each new chunk mesh takes the next
    // texSize-wide column of the texture.
    texcoords = new[] {
      new Vector2(texSize * (texCoordCounter), 1),
      new Vector2(texSize * (texCoordCounter + 1), 1),
      new Vector2(texSize * (texCoordCounter + 1), 0),
      new Vector2(texSize * (texCoordCounter), 0),
    };

    texCoordCounter ++;

    mesh.vertices  = vertices;
    mesh.uv        = texcoords;
    mesh.triangles = indices;

    meshFilter.mesh = mesh;

    RebuildMesh();
  }

  void Update()
  {
    if (!isInitialized)
    {
      isInitialized = true;
      RebuildMesh();
    }
  }

  public void RebuildMesh()
  {
    if (!isInitialized)
      return;

    if (null == chunk)
    {
      chunk = transform.parent.GetComponent<LevelChunk>();
    }

    var offset = new Vector3(
      Mathf.Cos(chunk.RotationRad),
      Mathf.Sin(chunk.RotationRad),
      0)
      * LevelChunk.SCALE_X;
    // At rotation 0 the offset is (10, 0, 0), so both right vertices sit one SCALE_X to the right
    // of the left edge, at the same height and depth.
    vertices[1] = vertices[0] + offset;
    vertices[2] = vertices[3] + offset;

    var mesh = meshFilter.sharedMesh;
    mesh.vertices = vertices;
    mesh.RecalculateBounds();
    meshFilter.sharedMesh = mesh;
  }
}
