// Stand-in for the Unity engine: PlayerPrefs, kept in <persistentDataPath>/PlayerPrefs.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string storePath;

		static Store Current
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (store == null || path != storePath)
				{
					storePath = path;
					store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
				}
				return store;
			}
		}

		public static void SetInt(string key, int value) { DeleteKey(key); Current.Ints[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); Current.Strings[key] = value; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Current.Ints.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Current.Strings.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static bool HasKey(string key)
		{
			var s = Current;
			return s.Ints.ContainsKey(key) || s.Strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			var s = Current;
			s.Ints.Remove(key);
			s.Strings.Remove(key);
		}

		public static void Save()
		{
			var s = Current;
			// Changes reach disk only here; Unity also writes them when the application quits.
			File.WriteAllText(storePath, JsonSerializer.Serialize(s));
		}
	}
}
