namespace Platform
{
	public interface IFileManager
	{
		string SavePath { get; }
		void Initialize();
		bool Exists(string path);
		string ReadFile(string path);
		void WriteFile(string path, string content);
		void DeleteFile(string path);
	}
}
