/*
 * One segment of the road, with a rotation in degrees, a collider child and a ChunkMesh child that
 * Awake instantiates. When rotation changes, Update re-aims the collider, places nextChunk at this
 * chunk's far end SCALE_X units along the rotation, moves the head-start waypoint and rebuilds the
 * mesh. UpdatePosition does the same work on demand, and Level calls it when it recycles chunks.
 */
using UnityEngine;

public class LevelChunk : MonoBehaviour
{
  public const float SCALE_X = 10f;
  public const float SCALE_Y = 100f;

  public int ID;
  public float rotation;
  private float _rotation;
  public Transform colliderObject;
  public Transform meshPrefab;
  public ChunkMesh meshObject;
  public LevelChunk nextChunk;
  public Level level;
  public Collider[] colliders;

  public Transform[] propPrefabs;
  private bool propActive;
  public Vector3 headStartWayPoint;

  public Vector3 worldPosition;

  public Prop prop { get; set; }

  void Awake()
  {
    useGUILayout = false;
    meshObject = ((Transform)Instantiate(meshPrefab)).GetComponent<ChunkMesh>();
    meshObject.transform.parent = transform;
    meshObject.transform.localPosition = new Vector3(0, 0, -4);

    colliderObject.transform.localPosition = new Vector3(0, 0, 0);
    propActive = false;
  }

  void Update()
  {
    // _rotation caches the previous frame's value, so this runs only on frames where rotation
    // changed; SetDirty forces it by setting the cache to -1.
    if (_rotation != rotation)
    {
      headStartWayPoint = transform.position + new Vector3(0, 8, 0);

      if (null != colliderObject)
      {
        colliderObject.rotation = Quaternion.Euler(0, 0, rotation);
      }

      if (null != nextChunk)
      {
        // At rotation 30° the next chunk lands (8.66, 5, 0) away from this one.
        nextChunk.transform.position = transform.position + new Vector3(Mathf.Cos(rotation * Mathf.Deg2Rad), Mathf.Sin(rotation * Mathf.Deg2Rad), 0) * SCALE_X;
      }

      meshObject.RebuildMesh();
    }

    _rotation = rotation;
  }

  public float RotationRad { get { return rotation * Mathf.Deg2Rad; } }

  public void SetDirty() { _rotation = -1f; }

  public void SetSpriteSheet(tk2dSpriteCollectionData sheet)
  {
  }

  public void UpdatePosition()
  {
    //
    // Update collider rotation.
    //
    if (null != colliderObject)
    {
      // Tilted half a degree more than the rotation, unlike the Update path.
      colliderObject.rotation = Quaternion.Euler(0, 0, (rotation) + .5f);
    }

    //
    // Update next chunks position to match ours.
    //
    if (null != nextChunk)
    {
      nextChunk.transform.position = transform.position + new Vector3(Mathf.Cos(rotation * Mathf.Deg2Rad), Mathf.Sin(rotation * Mathf.Deg2Rad), 0) * SCALE_X;
    }

    meshObject.RebuildMesh();

    headStartWayPoint = transform.position + new Vector3(0, 12, 0);

    //
    // Update Prop
    //

    if (prop)
    {

    }
  }

  public void UpdateProp()
  {
    if (!prop)
    {
    }
  }
  public void DestroyProp()
  {
    if (prop)
    {
      Destroy(prop.gameObject);
    }
  }
}
