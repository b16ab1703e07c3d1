/*
 * Draws a single quad, width by height and centred on its object, and shows one cell of the
 * leaderboard atlas on it by rewriting the quad's UVs. LoadFacebookProfilePicture shows the
 * loading cell, asks the atlas for the picture and switches to the reported cell when imageLoaded
 * is called. OnDestroy withdraws that callback. In the editor outside play mode, the quad is
 * rebuilt every frame so size changes show at once.
 */
using System;
using UnityEngine;
using LitJson;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
[ExecuteInEditMode]
public class LBImageFrame : MonoBehaviour
{
    public float width;
    public float height;
    public Id id;

    bool init;

    public void Init ()
    {
        if (init)
        {
            return;
        }
        Build();
        init = true;
    }

	void Start ()
    {
        Init();
	}
	
	void Update ()
    {
        if (Application.isEditor && !Application.isPlaying)
        {
            Build();
        }
    }

    void OnDestroy ()
    {
        Leaderboard.Atlas.RemoveFromRequest(id, imageLoaded);
    }

    public void SetUV (Rect rect)
    {
        // The corners follow the vertex order set in Build: top-left, top-right, bottom-right,
        // bottom-left. Reading mesh gives this object its own copy to edit.
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        Vector2[] uvs = mesh.uv;
        uvs[0] = new Vector2(rect.x, rect.y + rect.height);
        uvs[1] = new Vector2(rect.x + rect.width, rect.y + rect.height);
        uvs[2] = new Vector2(rect.x + rect.width, rect.y);
        uvs[3] = new Vector2(rect.x, rect.y);
        mesh.uv = uvs;
    }

    public void Build ()
    {
        Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
        if (mesh == null)
        {
            mesh = new Mesh();
            GetComponent<MeshFilter>().mesh = mesh;
        }

        Vector3[] vertices = new Vector3[4];
        int[] triangles = new int[6];
        Vector2[] uvs = new Vector2[4];
        Color[] colors = new Color[4];

        vertices[0] = new Vector3(-width * 0.5f, height * 0.5f, 0);
        vertices[1] = new Vector3(width * 0.5f, height * 0.5f, 0);
        vertices[2] = new Vector3(width * 0.5f, -height * 0.5f, 0);
        vertices[3] = new Vector3(-width * 0.5f, -height * 0.5f, 0);

        // Two triangles, 0-1-2 and 0-2-3, cover the quad with clockwise winding.
        triangles[0] = 0;
        triangles[1] = 1;
        triangles[2] = 2;
        triangles[3] = 0;
        triangles[4] = 2;
        triangles[5] = 3;

        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = Color.white;
        }
        
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        // UVs start at zero and only point at a real cell once SetUV is called.
        mesh.uv = uvs;
        mesh.colors = colors;
    }

    /// <summary>
    /// Called by the atlas, possibly at once from inside GetImage, with the cell to show. Index 0
    /// shows the default picture.
    /// </summary>
    public void imageLoaded (int index, Id id)
    {
        SetUV(Leaderboard.instance.atlas.GetUV(index));
    }
    
    public void LoadFacebookProfilePicture (string fbId)
    {
        Init();
        Leaderboard.instance.atlas.RemoveFromRequest(id, imageLoaded);
        id = new Id(Id.Type.FACEBOOK, fbId);
        SetUV(Leaderboard.instance.atlas.GetLoadingUV());
        Leaderboard.instance.atlas.GetImage(id, imageLoaded);
    }
}
