/*
 * Adapts a byte-based store to the string IFileManager API by converting text to and from UTF-8.
 * Subclasses supply the raw byte read and write and the remaining file operations.
 */
using System.Text;

namespace Platform
{
public abstract class FileManagerBinary : IFileManager
    {
        private static Encoding StringConverter { get { return Encoding.UTF8; } }

        public string ReadFile(string path)
        {
            byte[] data;
            ReadFile(path, out data);
            // A null byte array from the subclass becomes a null string, so callers can tell a
            // missing read apart from an empty file.
            return (data != null) ? StringConverter.GetString(data) : null;
        }

        public void WriteFile(string path, string content)
        {
            // A null content makes Encoding.GetBytes throw ArgumentNullException before anything
            // is written.
            byte[] data = StringConverter.GetBytes(content);
            WriteFile(path, data);
        }

		public abstract void Initialize();
		public abstract bool Exists(string path);
		protected abstract void ReadFile(string path, out byte[] data);
		protected abstract void WriteFile(string path, byte[] data);
		public abstract void DeleteFile(string path);
		public abstract string SavePath { get; }
    }
}
