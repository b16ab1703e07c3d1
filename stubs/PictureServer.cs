// Stand-in for the social network's picture service (behind LBImageAtlas.PictureURL): HTTP on the loopback address,
// answering "<id>/picture" with a blank 50 x 50 PNG made for that id, or "not found" for an id it has no picture for.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using UnityEngine;

public class PictureServer
{
	public string Url { get; private set; }

	HashSet<string> ids;
	HttpListener listener;

	// The ids it has pictures for, such as the device's user and friends.
	public static PictureServer Start(params string[] ids)
	{
		var server = new PictureServer { ids = new HashSet<string>(ids) };
		server.listener = GameServer.Listen(server.answer, out string url);
		server.Url = url;
		return server;
	}

	public void Stop()
	{
		listener.Close();
	}

	// One plain colour, taken from the id's characters.
	public static Texture2D Picture(string id)
	{
		uint hash = 17;
		foreach (char c in id)
		{
			hash = (hash ^ c) * 16777619;
		}
		var picture = new Texture2D(50, 50, TextureFormat.ARGB32, false);
		Color[] pixels = picture.GetPixels();
		Array.Fill(pixels, new Color((hash & 255) / 255f, (hash >> 8 & 255) / 255f, (hash >> 16 & 255) / 255f, 1f));
		picture.SetPixels(pixels);
		return picture;
	}

	void answer(HttpListenerContext context)
	{
		string[] path = context.Request.Url.AbsolutePath.Split('/');
		if (path.Length == 3 && path[2] == "picture" && ids.Contains(path[1]))
		{
			byte[] png = Picture(path[1]).EncodeToPNG();
			context.Response.ContentType = "image/png";
			context.Response.OutputStream.Write(png, 0, png.Length);
		}
		else
		{
			context.Response.StatusCode = 404;
		}
		context.Response.Close();
	}
}
