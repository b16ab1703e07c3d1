// Stand-in for the Unity engine's WWW (UnityEngine): a real HTTP GET or POST on a background task
// ("file://" URLs read the file), polled by the caller through isDone. This device's only network is its own
// loopback: a request to any other host fails at once, as it would offline.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		byte[] body = new byte[0];
		string failure;
		volatile bool done;

		public WWW(string url) : this(url, null)
		{
		}

		// A POST of postData as a form body, or a GET when there is none.
		public WWW(string url, byte[] postData)
		{
			Task.Run(async () =>
			{
				try
				{
					if (url.StartsWith("file://"))
					{
						body = await File.ReadAllBytesAsync(url.Substring("file://".Length), cancel.Token);
					}
					else if (!new Uri(url).IsLoopback)
					{
						failure = "No connection to " + new Uri(url).Host;
					}
					else
					{
						HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
						if (postData != null)
						{
							request.Content = new ByteArrayContent(postData);
							request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
						}
						using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
						{
							body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
							if (!response.IsSuccessStatusCode)
							{
								failure = (int)response.StatusCode + " " + response.ReasonPhrase;
							}
						}
					}
				}
				catch (Exception e)
				{
					failure = e.Message;
				}
				done = true;
			});
		}

		public bool isDone
		{
			get { return done; }
		}

		// Null while loading and on success.
		public string error
		{
			get { return done ? failure : null; }
		}

		public byte[] bytes
		{
			get { return done ? body : new byte[0]; }
		}

		// The body decoded as a PNG (8-bit RGB or RGBA, not interlaced); anything else gives a blank 8x8 texture.
		public Texture2D texture
		{
			get
			{
				try
				{
					return DecodePNG(bytes) ?? new Texture2D(8, 8, TextureFormat.ARGB32, false);
				}
				catch (Exception)
				{
					return new Texture2D(8, 8, TextureFormat.ARGB32, false);
				}
			}
		}

		// Stops a request still under way; it then ends with an error.
		public void Dispose()
		{
			cancel.Cancel();
		}

		static Texture2D DecodePNG(byte[] data)
		{
			if (data.Length < 8 || BinaryPrimitives.ReadUInt64BigEndian(data) != 0x89504E470D0A1A0A)
			{
				return null;
			}
			int width = 0, height = 0, depth = 0, colorType = 0, interlace = 0;
			MemoryStream packed = new MemoryStream();
			for (int pos = 8; pos + 12 <= data.Length; pos += BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(pos)) + 12)
			{
				string type = Encoding.ASCII.GetString(data, pos + 4, 4);
				if (type == "IHDR")
				{
					width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(pos + 8));
					height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(pos + 12));
					depth = data[pos + 16];
					colorType = data[pos + 17];
					interlace = data[pos + 20];
				}
				else if (type == "IDAT")
				{
					packed.Write(data, pos + 8, BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(pos)));
				}
			}
			if (width <= 0 || height <= 0 || depth != 8 || (colorType != 2 && colorType != 6) || interlace != 0)
			{
				return null;
			}
			int channels = colorType == 6 ? 4 : 3, stride = width * channels;
			byte[] raw = new byte[height * (stride + 1)];
			packed.Position = 0;
			using (ZLibStream zlib = new ZLibStream(packed, CompressionMode.Decompress))
			{
				zlib.ReadExactly(raw);
			}
			// Undo each row's filter (none, sub, up, average, Paeth); PNG rows run top down.
			byte[] line = new byte[stride], previous = new byte[stride];
			Color[] pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
			{
				int start = y * (stride + 1);
				for (int i = 0; i < stride; i++)
				{
					int a = i >= channels ? line[i - channels] : 0, b = previous[i], c = i >= channels ? previous[i - channels] : 0;
					int predictor = 0;
					switch (raw[start])
					{
						case 1: predictor = a; break;
						case 2: predictor = b; break;
						case 3: predictor = (a + b) / 2; break;
						case 4:
							int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
							predictor = pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
							break;
					}
					line[i] = (byte)(raw[start + 1 + i] + predictor);
				}
				for (int x = 0; x < width; x++)
				{
					int i = x * channels;
					pixels[(height - 1 - y) * width + x] = new Color(line[i] / 255f, line[i + 1] / 255f, line[i + 2] / 255f, channels == 4 ? line[i + 3] / 255f : 1f);
				}
				byte[] swap = previous;
				previous = line;
				line = swap;
			}
			Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
			texture.SetPixels(pixels);
			return texture;
		}
	}
}
