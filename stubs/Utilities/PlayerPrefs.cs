// Replacement for Utilities.PlayerPrefs: the stored values in one text file (JSON), read on first
// use and written by Flush. The host and the tests choose the file with Open.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Utilities
{
	public static class PlayerPrefs
	{
		static string path = "prefs.json";
		static Dictionary<string, string> values;

		/// <summary>Uses that file from now on; its values are read on first use.</summary>
		public static void Open(string file) { path = file; values = null; }

		static Dictionary<string, string> all
		{
			get {
				if (values == null)
					values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
				return values;
			}
		}

		public static int GetInt(string key) { return all.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : 0; }
		public static void SetInt(string key, int value) { all[key] = value.ToString(); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return all.TryGetValue(key, out var v) ? v : defaultValue; }
		public static void SetString(string key, string value) { all[key] = value; }
		public static void Flush() { File.WriteAllText(path, JsonSerializer.Serialize(all)); }
	}
}
