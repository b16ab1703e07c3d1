// Stand-in for the Unity engine's PlayerPrefs (UnityEngine): typed values kept in PlayerPrefs.json in
// Application.persistentDataPath, written on every change and read again when that folder changes.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string file;
		// Each value is stored as its type letter (i, f or s), a colon and its text.
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (path != file)
				{
					file = path;
					values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			string text = Get(key, 'i');
			return text == null ? defaultValue : int.Parse(text, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key)
		{
			string text = Get(key, 'f');
			return text == null ? 0f : float.Parse(text, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key)
		{
			return Get(key, 's') ?? "";
		}

		public static void SetInt(string key, int value)
		{
			Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void SetString(string key, string value)
		{
			Set(key, 's', value);
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Write();
		}

		// The text of a value of that type, or null.
		static string Get(string key, char type)
		{
			string value;
			return Values.TryGetValue(key, out value) && value[0] == type ? value.Substring(2) : null;
		}

		static void Set(string key, char type, string text)
		{
			Values[key] = type + ":" + text;
			Write();
		}

		static void Write()
		{
			File.WriteAllText(file, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
