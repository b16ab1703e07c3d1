using System.IO;
using UnityEngine;

// this is a wrapper for a byte array for reading purposes
// the actual stream instance should not be accessed directly due to 
// multi-stream implementation being broken and therefore deprecated
public class OutputStream
{
	BinaryReader reader;
	MemoryStream stream;

    public OutputStream(byte[] bytes)
	{
		stream = new MemoryStream(bytes);
		reader = new BinaryReader(stream);
    }

	public short ReadShort()
	// reas a 2-byte short
	{
		return reader.ReadInt16();
	}

	public int ReadInt()
	// reas a 4-byte int
	{
		return reader.ReadInt32();
	}

	public long ReadLong()
	// reas a 8-byte long
	{
		return reader.ReadInt64();
	}

    public byte ReadByte()
    {
		if (EOS())
		{
			Logger.Log("ReadByte: EOS");
			return 0;
		}
		return reader.ReadByte();
    }

	public bool ReadBool()
	// reas a byte and return boolean value
	{
		if (EOS())
		{
			Logger.Log("ReadBool: EOS");
			return false;
		}
		return reader.ReadBoolean();
	}

    public string ReadString(int length)
    {
        string str = string.Empty;
		while (!EOS())
		{
			char c = (char)ReadByte();
			str += c;
			if (str.Length >= length)
			{
				break;
			}
		}
		
		return str;
    }

	public string ReadStringUntil(char until)
	{
		string str = string.Empty;
		while (!EOS())
		{
			char c = (char)ReadByte();
			if (c == until)
				break;
			
			str += c;
		}

		return str;
	}

	public bool EOS()
	// checks for end-of-stream
	{
		return reader.BaseStream.Position == reader.BaseStream.Length;
	}
}
