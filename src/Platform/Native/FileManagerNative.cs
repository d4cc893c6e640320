/*
 * Reads and writes whole text files on local disk through System.IO, with SavePath pointing at
 * Unity's persistent data folder. Read and write failures are logged as warnings instead of
 * thrown, and a failed read returns null.
 */
using System.IO;
using UnityEngine;

namespace Platform.Native
{
	public class FileManagerNative : IFileManager
	{
		public void Initialize() { }
		public bool Exists(string path)
		{
			return File.Exists(path);
		}

		public string ReadFile(string path)
		{

			FileStream fileStream = null;

			string data = null;
			try
			{
				// FileMode.Open throws when the file is missing. The catch below turns that into a
				// warning and a null result.
				fileStream = File.Open(path, FileMode.Open);
				StreamReader reader = new StreamReader(fileStream);

				data = reader.ReadToEnd();
			}
			catch (System.Exception e)
			{
				UnityDebugger.Debugger.LogWarning("Load Game: " + e.Message);
			}
			finally
			{
				if (fileStream != null)
					fileStream.Close();
			}

			return data;
		}

		public void WriteFile(string path, string content)
		{
			FileStream fileStream = null;
			try
			{
				// File.Create truncates any existing file, so each write replaces the whole
				// content.
				fileStream = File.Create(path);
				StreamWriter writer = new StreamWriter(fileStream);

				writer.Write(content);
				// Closing the writer flushes its buffered text to the file. The Close in the
				// finally block then only repeats an already-completed close.
				writer.Close();
			}
			catch (System.Exception e)
			{
				UnityDebugger.Debugger.LogWarning("Save Game: " + e.Message);
			}
			finally
			{
				if (fileStream != null)
					fileStream.Close();
			}
		}

		public void DeleteFile(string path)
		{
			File.Delete(path);
		}

		public string SavePath { get { return Application.persistentDataPath; } }
	}
}
