/*
 * A file manager that keeps nothing: Exists is false, ReadFile gives null, writes and deletes are
 * dropped, and SavePath is empty.
 */
namespace Platform
{
	public class FileManagerNull : IFileManager
	{
		public void Initialize() { }
		public bool Exists(string path)
		{
			return false; 
		}

		public string ReadFile(string path)
		{
			return null; 
		}

		public void WriteFile(string path, string content) { }
		public void DeleteFile(string path) { }

		public string SavePath { get { return string.Empty; } }
	}
}
