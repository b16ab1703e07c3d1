/*
 * Keeps profile pictures in one 256 by 256 texture on a material, split into a 5 by 5 grid of 50
 * by 50 cells with one-pixel gaps. Cell 0 holds the default picture, cell 1 the loading picture,
 * and cells 2 to 22 fetched pictures. GetImage records one request per Id and starts Facebook
 * downloads, while Game Center pictures arrive through the ProfileImageLoaded event. Update polls
 * the downloads, imageLoaded copies each finished picture into a cell and calls the waiting
 * handlers with its index, and GetUV maps that index to texture coordinates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LBImageAtlas : MonoBehaviour
{
    const int textureWidth = 256;
    const int textureHeight = 256;
    const int imageWidth = 50;
    const int imageHeight = 50;
    const int imageCountX = 5;
    const int imageCountY = 5;
    /// <summary>
    /// Only 23 of the 25 grid cells are used. Cells 0 and 1 are reserved, which leaves 21 for
    /// pictures.
    /// </summary>
    const int imageCount = 23;
    
    public static string PictureURL = "https://graph.facebook.com/";

    public Material material;

    bool init;

    /// <summary>
    /// One entry per Id. isLoading is set while a picture is pending and image is set once the
    /// picture sits in a cell. A null image after loading means there is no picture, and the
    /// default cell is reported.
    /// </summary>
    public class LBImageRequest
    {
        public Id id;
        public LBImage image;
        public Action<int, Id> ImageLoaded;
        public bool isLoading;
    }

    public class LBImage
    {
        public Id id;
        public WWW www;
        /// <summary>
        /// Use count: above 0 means in use, 0 means free to be recycled, and -1 means addImage has
        /// taken the cell back.
        /// </summary>
        public int usedBy;
        public int index = -1;

        public void Delete ()
        {
            usedBy = -1;
        }

        public bool isFree
        {
            get
            {
                return usedBy <= 0;
            }
        }

        public bool isDeleted
        {
            get
            {
                return usedBy == -1;
            }
        }
    }

    List<LBImageRequest> requests = new List<LBImageRequest>();
    /// <summary>
    /// Pictures being fetched, polled by Update each frame.
    /// </summary>
    List<LBImage> loadingImages = new List<LBImage>();
    List<int> freeIndexes = new List<int>();
    /// <summary>
    /// Pictures currently placed in the texture, which addImage may evict.
    /// </summary>
    List<LBImage> textureImages = new List<LBImage>();

    public void Init ()
    {
        if (init)
        {
            return;
        }
        init = true;
        setTexture();
        GameCenterManager.ProfileImageLoaded += gameCenterProfileImageLoaded;
    }

    void Start ()
    {
        Init();
    }

    void Update ()
    {
        // Entries are removed during the loop, so i steps back after each RemoveAt to avoid
        // skipping the next entry.
        for (int i = 0; i < loadingImages.Count; i++)
        {
            if (loadingImages[i] == null || loadingImages[i].www == null)
            {
                loadingImages.RemoveAt(i);
                i--;
            }
            else if (loadingImages[i].www.isDone)
            {
                imageLoaded(loadingImages[i]);
                loadingImages.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Returns true when the handler will be called later, and false when it has already been
    /// called with a cell index.
    /// </summary>
    public bool GetImage (Id id, Action<int, Id> handler)
    {
        for (int i = 0; i < requests.Count; i++)
        {
            if (Id.Equals(requests[i].id, id))
            {
                if (requests[i].isLoading)
                {
                    requests[i].ImageLoaded += handler;
                    return true;
                }
                else
                {
                    // A finished request with no image failed or had no picture, so the handler
                    // gets the default cell 0.
                    if (requests[i].image == null)
                    {
                        handler(0, id);
                        return false;
                    }
                    else
                    {
                        requests[i].image.usedBy++;
                        handler(requests[i].image.index, requests[i].image.id);
                        return false;
                    }
                }
            }
        }
        // No request exists yet, so one is created. A picture still in the texture from an earlier
        // request is reused without downloading.
        LBImageRequest request = new LBImageRequest();
        requests.Add(request);
        request.id = id;
        for (int i = 0; i < textureImages.Count; i++)
        {
            if (Id.Equals(textureImages[i].id, id))
            {
                request.image = textureImages[i];
                request.image.usedBy++;
                handler(request.image.index, request.image.id);
                return false;
            }
        }
        request.isLoading = true;
        request.ImageLoaded += handler;
        // Only Facebook pictures are downloaded here. A Game Center request stays loading until
        // the ProfileImageLoaded event delivers its picture.
        if (id.type == Id.Type.FACEBOOK)
        {
            LBImage loadingImage = new LBImage();
            loadingImages.Add(loadingImage);
            loadingImage.id = id;
            loadingImage.www = new WWW(PictureURL + id.id + "/picture");
        }
        return true;
    }

    /// <summary>
    /// Unsubscribes a handler so a destroyed caller is not called when the picture arrives. The use
    /// count is left unchanged.
    /// </summary>
    public void RemoveFromRequest (Id id, Action<int, Id> handler)
    {
        for (int i = 0; i < requests.Count; i++)
        {
            if (Id.Equals(requests[i].id, id))
            {
                requests[i].ImageLoaded -= handler;
            }
        }
    }

    public Rect GetLoadingUV ()
    {
        return GetUV(1);
    }

    /// <summary>
    /// Maps a cell index to a UV rectangle. For index 7, x is 2 and y is 1, giving a corner at
    /// (102/256, 51/256) with sides of 50/256. y counts from the bottom, as UVs do.
    /// </summary>
    public Rect GetUV (int index)
    {
        int x = index % imageCountX;
        int y = (int)((float)index / imageCountX);
        return new Rect((float)(imageWidth + 1) * x / (float)textureWidth, (float)(imageHeight + 1) * y / (float)textureHeight, (float)imageWidth / (float)textureWidth, (float)imageHeight / (float)textureHeight);
    }

    /// <summary>
    /// Marks every placed picture free so addImage can recycle its cell. The pictures stay visible
    /// until their cell is overwritten.
    /// </summary>
    public void FreeAll ()
    {
        for (int i = 0; i < textureImages.Count; i++)
        {
            textureImages[i].usedBy = 0;
        }
    }

    int addImage (Texture2D texture)
    {
        int index = -1;
        // Never-used cells are taken first. When none remain, the first free placed picture is
        // evicted, and requests pointing at evicted pictures are dropped so a later GetImage
        // fetches again.
        if (freeIndexes.Count > 0)
        {
            index = freeIndexes[0];
            freeIndexes.RemoveAt(0);
        }
        else
        {
            for (int i = 0; i < textureImages.Count; i++)
            {
                if (textureImages[i].isFree)
                {
                    textureImages[i].Delete();
                    index = textureImages[i].index;
                    textureImages.RemoveAt(i);
                    break;
                }
            }
            for (int i = 0; i < requests.Count; i++)
            {
                if (requests[i].image != null && requests[i].image.isDeleted)
                {
                    requests.RemoveAt(i);
                    i--;
                }
            }
        }
        // When every cell is in use, the picture is not stored and 0 is returned, so callers show
        // the default picture.
        if (index == -1)
        {
            Debug.Log("Atlas full");
            return 0;
        }
        addImages(new int[] { index }, new Texture2D[] { texture });
        return index;
    }

    void imageLoaded (LBImage image)
    {
        if (image.www.error == null)
        {
            Texture2D texture = image.www.texture;
            // Cells are exactly 50 by 50 and pixels are copied without scaling, so pictures of any
            // other size are rejected and get the default cell.
            if (texture.width == imageWidth && texture.height == imageHeight)
            {
                image.index = addImage(texture);
            }
            else
            {
                Logger.Log("Invalid image size (" + texture.width + "," + texture.height + ")");
                image.index = 0;
            }
            Destroy(texture);
        }
        else
        {
            Logger.Log("Image loading error: " + image.www.error);
            image.index = 0;
        }
        // Clearing www lets this LBImage stay in textureImages without holding on to the download.
        image.www.Dispose();
        image.www = null;

        LBImage storedImage = null;
        // Index 0 means failure or a full atlas. Such pictures are not kept, so their request ends
        // with a null image and reports cell 0.
        if (image.index > 0)
        {
            textureImages.Add(image);
            storedImage = image;
        }
        
        // Handlers are called once and then cleared. If no request exists for the id, a finished
        // one is recorded so later GetImage calls answer straight away.
        for (int i = 0; i < requests.Count; i++)
        {
            if (Id.Equals(requests[i].id, image.id))
            {
                requests[i].isLoading = false;
                requests[i].image = storedImage;
                if (requests[i].ImageLoaded != null)
                {
                    if (storedImage != null)
                    {
                        storedImage.usedBy += requests[i].ImageLoaded.GetInvocationList().Length;
                    }
                    requests[i].ImageLoaded(image.index, image.id);
                    requests[i].ImageLoaded = null;
                }
                return;
            }
        }
        LBImageRequest request = new LBImageRequest();
        request.id = image.id;
        request.image = storedImage;
        requests.Add(request);
    }

    void gameCenterProfileImageLoaded (string id, string path)
    {
        // A null path means Game Center had no picture. Waiting handlers get cell 0 and the
        // request is closed with no image; if no request existed, a closed one is recorded.
        if (path == null)
        {
            for (int i = 0; i < requests.Count; i++)
            {
                if (Id.Equals(requests[i].id, new Id(Id.Type.GAMECENTER, id)))
                {
                    requests[i].isLoading = false;
                    if (requests[i].ImageLoaded != null)
                    {
                        requests[i].ImageLoaded(0, requests[i].id);
                        requests[i].ImageLoaded = null;
                    }
                    requests[i].image = null;
                    return;
                }
            }
            LBImageRequest request = new LBImageRequest();
            request.id = new Id(Id.Type.GAMECENTER, id);
            requests.Add(request);
        }
        else
        {
            // A picture saved to a file is loaded through WWW like a download, so Update and
            // imageLoaded handle both sources alike.
            LBImage loadingImage = new LBImage();
            loadingImages.Add(loadingImage);
            loadingImage.id = new Id(Id.Type.GAMECENTER, id);
            loadingImage.www = new WWW("file://" + path);
        }
    }

    void setTexture ()
    {
        createTexture();
    }

    void createTexture ()
    {
        // Filled with grey at zero alpha, so the gaps and unused cells stay transparent.
        Texture2D texture = new Texture2D(textureWidth, textureHeight, TextureFormat.ARGB32, false);
        // Assigned before addImages is called, so the null check in addImages does not create the
        // texture a second time.
        material.mainTexture = texture;
        Color[] colors = texture.GetPixels();
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = new Color(0.3f, 0.3f, 0.3f, 0);
        }
        texture.SetPixels(colors);
        texture.Apply();
        
        Texture2D defaultTexture = (Texture2D)Resources.Load("Leaderboard/lbdefault", typeof(Texture2D));
        Texture2D loadingTexture = (Texture2D)Resources.Load("Leaderboard/lbloading", typeof(Texture2D));
        addImages(new int[] { 0, 1 }, new Texture2D[] { defaultTexture, loadingTexture });
        // The pixels have already been copied into the atlas, so the source assets can be
        // released.
        Resources.UnloadAsset(defaultTexture);
        Resources.UnloadAsset(loadingTexture);

        // Cells 2 to 22 start free, while 0 and 1 stay reserved.
        for (int i = 2; i < imageCount; i++)
        {
            freeIndexes.Add(i);
        }
    }
    
    void saveTexture ()
    {
        Texture2D texture = (Texture2D)material.mainTexture;
        byte[] bytes = texture.EncodeToPNG();
    }

    void loadTexture ()
    {
    }

    void addImages (int[] indexes, Texture2D[] textures)
    {
        if (material.mainTexture == null)
        {
            createTexture();
        }
        // Reads the whole texture, writes every requested cell, and uploads once with Apply.
        Color[] colors = ((Texture2D)material.mainTexture).GetPixels();
        for (int i = 0; i < indexes.Length; i++)
        {
            int index = indexes[i];
            Color[] imageColors = textures[i].GetPixels();
            // Start of the cell in the row-major pixel array. For index 7 this is 51*2 + 256*51*1
            // = 13158; after each 50-pixel row, k jumps by 206 to the next texture row.
            int k = (imageWidth + 1) * (index % imageCountX) + textureWidth * (imageHeight + 1) * (int)((float)index / imageCountY);
            int l = 0;
            for (int j = 0; j < imageHeight; j++)
            {
                for (int n = 0; n < imageWidth; n++)
                {
                    colors[k] = imageColors[l];
                    k++;
                    l++;
                }
                k += textureWidth - imageWidth;
            }
        }
        ((Texture2D)material.mainTexture).SetPixels(colors);
        ((Texture2D)material.mainTexture).Apply();
    }
}
