/*
 * Converts strings to bytes one char per byte, and writes byte or char lists through Logger, which
 * prints only while logging is on.
 */
using UnityEngine;

public class ServerUtil
{
	public static byte[] GetByteArray(string str)
	{
		byte[] bytes = new byte[str.Length];
		for (int i = 0; i < str.Length; ++i)
		{
			// Keeps only the low 8 bits, e.g. 'A' (65) gives 65 and char 0x141 gives 0x41.
			bytes[i] = (byte)str[i];
		}
		
		return bytes;
	}

	public static void LogBytes(string str)
	{
		string str2 = "Bytes (" + str.Length + "):";
		for (int i = 0; i < str.Length; ++i)
		{
			// Prints the characters themselves, not their numeric codes.
			str2 += str[i] + ",";
		}
		
		Logger.Log(str2);
	}

	public static void LogBytes(byte[] bytes)
	{
		string str = "Bytes (" + bytes.Length + "):";
		for (int i = 0; i < bytes.Length; ++i)
		{
			str += bytes[i] + ",";
		}
		
		Logger.Log(str);
	}

	public static void LogBytes(InputStream stream)
	{
		LogBytes(stream.GetByteArray());
	}
}
