// Plain stand-in for the Unity engine (UnityEngine.PlayerPrefs), written for this project's scripts; not Unity's code.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	// Strings kept in memory and written as JSON to PlayerPrefs.json under Application.persistentDataPath on Save.
	// EngineLoop.Reset empties them and deletes the file.
	public static class PlayerPrefs {
		static Dictionary<string, string> prefs;

		static PlayerPrefs() {
			EngineLoop.Reset += () => {
				prefs = new Dictionary<string, string>();
				if (File.Exists(FilePath)) File.Delete(FilePath);
			};
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Prefs {
			get {
				if (prefs == null)
					prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return prefs;
			}
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static string GetString(string key, string defaultValue = "") {
			string value;
			return Prefs.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value) { Prefs[key] = value; }

		public static void DeleteKey(string key) { Prefs.Remove(key); }

		public static void DeleteAll() { Prefs.Clear(); }

		public static void Save() {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}
	}
}
