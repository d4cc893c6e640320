/*
 * Forwards each file call to the wrapped file manager, or to FileManagerNull when none is given,
 * logging around each call and passing results back unchanged.
 */
namespace Platform
{
	public class FileManagerDecorator : ServiceDecorator<IFileManager>, IFileManager
	{
		public FileManagerDecorator () {}
		public FileManagerDecorator (IFileManager wrapped) : base (wrapped)
		{}

		protected override IFileManager GetNullService () {
			return new FileManagerNull ();
		}

		public void Initialize ()
		{
			Log ("Initialize");
			wrapped.Initialize ();
			// Logged after Initialize, so it shows the path the wrapped service reports once
			// initialization has run.
			LogFormat ("SavePath='{0}'", SavePath);
		}

		public bool Exists (string path)
		{
			// Logs both before and after the call, so a call that throws leaves only the first
			// line.
			Log ("Exists?");
			var result = wrapped.Exists (path);
			LogFormat ("Exists: '{0}': {1}", path, result);
			return result;
		}

		public string ReadFile (string path)
		{
			Log ("ReadFile");
			var file = wrapped.ReadFile (path);
			// The logged size is the returned string's Length, or <NULL> when nothing comes back.
			LogFormat ("Stats: '{0}': {1} bytes", path, file == null ? "<NULL>": file.Length.ToString());
			return file;
		}

		public void WriteFile (string path, string content)
		{
			Log ("WriteFile");
			wrapped.WriteFile (path, content);
			LogFormat ("Stats: '{0}': {1} bytes", path, content.Length);
		}

		public void DeleteFile (string path)
		{
			LogFormat ("DeleteFile '{0}'", path);
			wrapped.DeleteFile (path);
		}

		public string SavePath
		{
			get {return wrapped.SavePath;}
		}
	}
}
