/*
 * Builds a character's skin by copying four regions (head, shirt, arms and pants), each from a
 * chosen texture in textureMaps, into currentTextureMap. The result is then uploaded and set as
 * the ragdoll material's main texture. The frames are given in units of textureSize and scaled up
 * to the real pixel size of currentTextureMap. Each region is copied to the same rectangle it was
 * read from, so the layout is shared by all maps. Regions are written in order, so later ones
 * overwrite earlier ones where they overlap.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RagdollTexture : MonoBehaviour
{
	public int textureSize;
	int textureSizeMultiplier;
	public Material ragdollMaterial;
	
	public Texture2D currentTextureMap;
	public Texture2D[] textureMaps;
	
	public int shirtIndex;
	public int armsIndex;
	public int pantsIndex;
	public int headIndex;
	
	public Rect headFrame;
	public Rect shirtFrame;
	public Rect armsFrame;
	public Rect pantsFrame;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void BuildTextureMap()
	{
		int mip = 0;
		Color[] pixels;
		// Integer division, e.g. width 1024 and textureSize 256 give 4, so a 64-unit frame copies
		// 256 px.
		textureSizeMultiplier = currentTextureMap.width / textureSize;
		
		// The Rect values are cast to int before scaling, so fractional frame values are dropped.
		pixels = textureMaps[headIndex].GetPixels((int)headFrame.x*textureSizeMultiplier, (int)headFrame.y*textureSizeMultiplier, (int)headFrame.width*textureSizeMultiplier, (int)headFrame.height*textureSizeMultiplier, mip);
		currentTextureMap.SetPixels((int)headFrame.x*textureSizeMultiplier, (int)headFrame.y*textureSizeMultiplier, (int)headFrame.width*textureSizeMultiplier, (int)headFrame.height*textureSizeMultiplier, pixels, mip);
		
		pixels = new Color[0];
		pixels = textureMaps[shirtIndex].GetPixels((int)shirtFrame.x*textureSizeMultiplier, (int)shirtFrame.y*textureSizeMultiplier, (int)shirtFrame.width*textureSizeMultiplier, (int)shirtFrame.height*textureSizeMultiplier, mip);
		currentTextureMap.SetPixels((int)shirtFrame.x*textureSizeMultiplier, (int)shirtFrame.y*textureSizeMultiplier, (int)shirtFrame.width*textureSizeMultiplier, (int)shirtFrame.height*textureSizeMultiplier, pixels, mip);
		
		pixels = new Color[0];
		pixels = textureMaps[armsIndex].GetPixels((int)armsFrame.x*textureSizeMultiplier, (int)armsFrame.y*textureSizeMultiplier, (int)armsFrame.width*textureSizeMultiplier, (int)armsFrame.height*textureSizeMultiplier, mip);
		currentTextureMap.SetPixels((int)armsFrame.x*textureSizeMultiplier, (int)armsFrame.y*textureSizeMultiplier, (int)armsFrame.width*textureSizeMultiplier, (int)armsFrame.height*textureSizeMultiplier, pixels, mip);
		
		pixels = new Color[0];
		pixels = textureMaps[pantsIndex].GetPixels((int)pantsFrame.x*textureSizeMultiplier, (int)pantsFrame.y*textureSizeMultiplier, (int)pantsFrame.width*textureSizeMultiplier, (int)pantsFrame.height*textureSizeMultiplier, mip);
		currentTextureMap.SetPixels((int)pantsFrame.x*textureSizeMultiplier, (int)pantsFrame.y*textureSizeMultiplier, (int)pantsFrame.width*textureSizeMultiplier, (int)pantsFrame.height*textureSizeMultiplier, pixels, mip);
		
		//Make sure the changes are reflected in teh texture
		currentTextureMap.Apply(false);

		//Set the mainTexture of the ragdoll to the one we just built
		ragdollMaterial.mainTexture = currentTextureMap;
	}
}
