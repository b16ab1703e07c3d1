using System.IO;
using UnityEngine;

// Shows the thumbnail of the last replay on this object's material once the file is there.
public class VideoThumbnail : MonoBehaviour
{
	private WWW www;

	public void Load()
	{
		EveryplayManager.GetThumbnailPath(thumbnailReady);
	}

	void thumbnailReady(string path)
	{
		if (File.Exists(path))
		{
			www = new WWW("file://" + path);
		}
	}

	void Update()
	{
		if (www != null && www.isDone)
		{
			if (www.error == null)
			{
				renderer.material.mainTexture = www.texture;
			}
			www = null;
		}
	}
}
