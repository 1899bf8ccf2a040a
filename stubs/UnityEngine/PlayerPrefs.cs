// Stand-in for UnityEngine.PlayerPrefs (Unity 5.x): kept in a file in the host's data folder, written on each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal const string FILE_NAME = "PlayerPrefs.json";

		sealed class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store sStore;

		static string FilePath
		{
			get { return Path.Combine(Application.DataPath, FILE_NAME); }
		}

		static Store Prefs
		{
			get
			{
				if (sStore == null)
				{
					sStore = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				}
				return sStore;
			}
		}

		// The data folder changed (a new host run): read the prefs again from there.
		internal static void Reload()
		{
			sStore = null;
		}

		internal static IEnumerable<KeyValuePair<string, object>> All()
		{
			SortedDictionary<string, object> all = new SortedDictionary<string, object>();
			foreach (KeyValuePair<string, int> p in Prefs.Ints) { all[p.Key] = p.Value; }
			foreach (KeyValuePair<string, float> p in Prefs.Floats) { all[p.Key] = p.Value; }
			foreach (KeyValuePair<string, string> p in Prefs.Strings) { all[p.Key] = p.Value; }
			return all;
		}

		/// <summary>
		/// Runs after every Set and Delete; Unity keeps changes in memory until PlayerPrefs.Save or
		/// quit.
		/// </summary>
		static void Write()
		{
			Directory.CreateDirectory(Application.DataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}

		static void Remove(string key)
		{
			Prefs.Ints.Remove(key);
			Prefs.Floats.Remove(key);
			Prefs.Strings.Remove(key);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Prefs.Ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float value;
			return Prefs.Floats.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Prefs.Strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Remove(key);
			Prefs.Ints[key] = value;
			Write();
		}

		public static void SetFloat(string key, float value)
		{
			Remove(key);
			Prefs.Floats[key] = value;
			Write();
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			Prefs.Strings[key] = value;
			Write();
		}

		public static void DeleteKey(string key)
		{
			Remove(key);
			Write();
		}

		public static void DeleteAll()
		{
			sStore = new Store();
			Write();
		}
	}
}
