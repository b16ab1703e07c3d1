using System.IO;

// this is a wrapper for a byte array for writing purposes, the mirror of OutputStream
public class InputStream
{
	public enum StringWriteType
	{
		Raw
	}

	BinaryWriter writer;
	MemoryStream stream;

	public InputStream()
	{
		stream = new MemoryStream();
		writer = new BinaryWriter(stream);
	}

	public void Write(byte value)
	{
		writer.Write(value);
	}

	public void Write(short value)
	// writes a 2-byte short
	{
		writer.Write(value);
	}

	public void Write(int value)
	// writes a 4-byte int
	{
		writer.Write(value);
	}

	public void Write(long value)
	// writes a 8-byte long
	{
		writer.Write(value);
	}

	public void Write(string str, StringWriteType type)
	// Raw writes one byte per char, with no length and no terminator
	{
		foreach (char c in str)
		{
			writer.Write((byte)c);
		}
	}

	public byte[] GetByteArray()
	{
		writer.Flush();
		return stream.ToArray();
	}
}
