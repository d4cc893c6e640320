/*
 * Stores each file's text as a string value in Unity PlayerPrefs, using the path as the key.
 */
using UnityEngine;

namespace Platform.Native
{
	public class FileManagerPlayerPrefs : IFileManager
	{
		public void Initialize() { }
		public bool Exists(string path)
		{
			return PlayerPrefs.HasKey(path);
		}

		public string ReadFile(string path)
		{
			// A missing key yields an empty string, not null.
			return PlayerPrefs.GetString(path);
		}

		public void WriteFile(string path, string content)
		{
			PlayerPrefs.SetString(path, content);
			// Saving right after each change writes the prefs to storage immediately.
			PlayerPrefs.Save();
		}

		public void DeleteFile(string path)
		{
			PlayerPrefs.DeleteKey(path);
			PlayerPrefs.Save();
		}

		public string SavePath { get { return string.Empty; } }
	}
}
