/*
 * Builds a nine-slice panel mesh: a 4×4 grid of vertices cut into nine quads, where the corner
 * cells keep a fixed size and the middle stretches to width and height. Start builds the mesh, and
 * Update rebuilds it whenever dirty is set and the renderer is enabled; the Width and Height
 * setters set dirty. SetFrame rewrites only the UVs, for a new pixel rectangle in the material's
 * texture.
 */
using UnityEngine;

[RequireComponent (typeof(MeshFilter))]
[ExecuteInEditMode]
[RequireComponent (typeof(MeshRenderer))]
public class NineRegionPanel : MonoBehaviour {
	public Material material;			
	/// <summary>
	/// Corner size in mesh units is 0.33 of the frame's pixel size, so a frame 30 pixels wide gives
	/// 9.9 units before scaling.
	/// </summary>
	private float marginX;
	private float marginY;
	
	private MeshRenderer meshRenderer;
	private MeshFilter meshFilter;
	public float width=1;
	public float height=1;
	public float scale=1;
	/// <summary>
	/// Pivot given as a fraction of width and height; the default (0.5, 0.5) centres the mesh on
	/// the object.
	/// </summary>
	public Vector2 Origin = new Vector2(0.5f,0.5f);
	
	public Rect textureFrame;
	public bool dirty;
	private bool created;
	
	public float Width {
		get { return width; }
		set { width = value; 
			  dirty = true;
		}
	}
	public float Height {
		get { return height; }
		set { height = value; 
			  dirty = true;
		}
	}
	
	// Use this for initialization
	void Start () {
		meshRenderer = GetComponent<MeshRenderer>();
		meshFilter = GetComponent<MeshFilter>();
		RebuildMesh();		
	}
	
	// Update is called once per frame
	void Update () {
		if (this.renderer.enabled) {
			if (dirty) {
				RebuildMesh();
				dirty = false;
			}
			// On the first frame the renderer is enabled, this marks the mesh dirty, so it is
			// rebuilt once more on the next frame.
			if (!created) {
				created = true;
				dirty = true;
			}
		}
	}
	
    void RebuildMesh() {
		float textureWidth = 1, textureHeight = 1;
		// If the material or its texture is missing, both sizes stay at 1 and textureFrame is read
		// directly as UV values.
		try {
			textureWidth = material.mainTexture.width;
			textureHeight = material.mainTexture.height;
		}
		catch {}
		
		float cornerTextureX = textureFrame.x / textureWidth;  
		// Converts a top-down pixel rectangle to bottom-up UVs. In a texture 256 pixels tall, a
		// frame at y 0 with height 64 gives a bottom edge of 0.75.
		float cornerTextureY = (textureHeight - ((textureFrame.y + textureFrame.height))) / textureHeight;  
		float frameWidthUV = textureFrame.width / textureWidth;  
		float frameHeightUV = textureFrame.height / textureHeight;  
		float textureSectionWidth = frameWidthUV / 3.0f;  
		float textureSectionHeight = frameHeightUV / 3.0f;  
		
		marginX = textureFrame.width * 0.33f;
		marginY = textureFrame.height * 0.33f;
		
		
		Vector3[] verts = new Vector3[16];  
		Vector2[] texCoords = new Vector2[16]; 
		for(int row = 0; row < 4; ++row) {  
			for(int col = 0; col < 4; ++col) {  
				int index = col + row * 4;  
				// Columns sit at 0, marginX, width − marginX and width, and rows follow the same
				// pattern with marginY. The grid is then shifted by the origin and scaled, while
				// the UVs split the frame into even thirds.
				verts[index] = new Vector3(
					col == 0 ? 
						0 : 
						col == 1 ? 
						marginX : col == 2 ? 
						width - marginX : width, 
					row == 0 ?
						0 :
						row == 1 ? marginY : row == 2 ? height - marginY : height,
					0);  
				
				verts[index] += new Vector3(width * -Origin.x, height * -Origin.y);
				texCoords[index] = new Vector2(
					cornerTextureX + (col * textureSectionWidth), 
					cornerTextureY + (row * textureSectionHeight));  
				
				verts[index] *= scale;
			}  
		}  
		
		Mesh mesh = meshFilter.sharedMesh;
		if(null == mesh) {  
			mesh = new Mesh();  
		}  
		
		
		int[] triangles = mesh.triangles;
		// An existing index list is kept; the 18 triangles are written only for a new or empty
		// mesh.
		if (mesh.triangles.Length==0) {
			triangles = new int[] 
			{  
				// Row 0  
				0, 1, 5,  
				0, 5, 4,  
				1, 2, 6,  
				1, 6, 5,  
				2, 3, 7,  
				2, 7, 6,  
				
				// Row 1  
				4, 5, 9,  
				4, 9, 8,  
				5, 6, 10,  
				5, 10, 9,  
				6, 7, 11,  
				6, 11, 10,  
				
				// Row 2  
				8, 9, 13,  
				8, 13, 12,  
				9, 10, 14,  
				9, 14, 13,  
				10, 11, 15,  
				10, 15, 14  
			};
		}
		mesh.vertices = verts;
		mesh.triangles = triangles;
		mesh.uv = texCoords;  
		mesh.RecalculateBounds();  
		mesh.RecalculateNormals();  
		meshFilter.sharedMesh = mesh;  
		meshRenderer.sharedMaterial = material;  
	}
    
	public void SetFrame(Rect frame) {
		textureFrame = frame;
		
		float textureWidth = 1, textureHeight = 1;
		try {
			textureWidth = material.mainTexture.width;
			textureHeight = material.mainTexture.height;
		}
		catch {}
		
		float cornerTextureX = textureFrame.x / textureWidth;  
		float cornerTextureY = (textureHeight - ((textureFrame.y + textureFrame.height))) / textureHeight;  
		float frameWidthUV = textureFrame.width / textureWidth;  
		float frameHeightUV = textureFrame.height / textureHeight;  
		float textureSectionWidth = frameWidthUV / 3.0f;  
		float textureSectionHeight = frameHeightUV / 3.0f;  
		
		marginX = textureFrame.width * 0.33f;
		marginY = textureFrame.height * 0.33f;
		
		// Vertices are left as they are, so the new margins take effect only at the next rebuild.
		Vector2[] texCoords = this.meshFilter.mesh.uv;
		for(int row = 0; row < 4; ++row) {  
			for(int col = 0; col < 4; ++col) {  
				int index = col + row * 4;  
				
				texCoords[index] = new Vector2(
					cornerTextureX + (col * textureSectionWidth), 
					cornerTextureY + (row * textureSectionHeight));  
				
			}  
		}  
		
		Mesh mesh = meshFilter.sharedMesh;
		mesh.uv = texCoords;  

		meshFilter.sharedMesh = mesh;  
	}
}
