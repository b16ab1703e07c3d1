// Stand-in for the Unity engine's Texture, Texture2D and TextureFormat (UnityEngine): a texture keeps
// its pixels (level 0 only, rows from the bottom) and encodes them as a real PNG; nothing is uploaded.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		// The blank texture that Resources.Load gives: 50 x 50, the size of the game's resource pictures.
		Texture2D() : this(50, 50, TextureFormat.ARGB32, false)
		{
		}

		// A new texture is transparent black; the format and mipmaps are not kept.
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		// The block of blockWidth x blockHeight pixels from (x, y), row by row from the bottom.
		// Mip levels are not kept: every level reads level 0.
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++)
			{
				Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
			}
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, pixels, pixels.Length);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
		{
			for (int row = 0; row < blockHeight; row++)
			{
				Array.Copy(colors, row * blockWidth, pixels, (y + row) * width + x, blockWidth);
			}
		}

		// Nothing to upload.
		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		// An 8-bit RGBA PNG, top row first, rows unfiltered.
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[height * (1 + width * 4)];
			int p = 0;
			for (int y = height - 1; y >= 0; y--)
			{
				raw[p++] = 0;
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[y * width + x];
					raw[p++] = ToByte(c.r);
					raw[p++] = ToByte(c.g);
					raw[p++] = ToByte(c.b);
					raw[p++] = ToByte(c.a);
				}
			}
			MemoryStream packed = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(packed, CompressionLevel.Optimal, true))
			{
				zlib.Write(raw);
			}
			byte[] header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8;
			header[9] = 6;
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", packed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte ToByte(float value)
		{
			return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
		}

		// Length, type, data, and the CRC-32 of type and data.
		static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] chunk = new byte[data.Length + 12];
			BinaryPrimitives.WriteInt32BigEndian(chunk, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
			data.CopyTo(chunk, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < chunk.Length - 4; i++)
			{
				crc ^= chunk[i];
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(chunk.Length - 4), ~crc);
			stream.Write(chunk);
		}
	}
}
