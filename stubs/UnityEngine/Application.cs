// Plain stand-in for the Unity engine (UnityEngine.Application, SystemInfo and their enums), written for this project's scripts; not Unity's code.
using System.IO;

namespace UnityEngine {
	public static class Application {
		internal static SystemLanguage language = SystemLanguage.English;
		static string root;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		internal static void RaiseLog(string condition, string stackTrace, LogType type) {
			if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
		}

		/// <summary>
		/// Always true in this stub, unlike Unity, where isPlaying is false in the Editor outside
		/// Play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage { get { return language; } }
		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string streamingAssetsPath { get { return Folder("StreamingAssets"); } }
		public static string dataPath { get { return Folder("Data"); } }

		/// <summary>
		/// Unlike Unity's platform locations, each path here is a folder under the system temp
		/// directory, one root per process, created when the path is read.
		/// </summary>
		static string Folder(string name) {
			if (root == null) root = Path.Combine(Path.GetTempPath(), "unity-standin-" + System.Environment.ProcessId);
			return Directory.CreateDirectory(Path.Combine(root, name)).FullName;
		}

		// Fresh, empty folders and default settings.
		internal static void Reset() {
			if (root != null && Directory.Exists(root)) Directory.Delete(root, true);
			logMessageReceived = null;
			language = SystemLanguage.English;
			targetFrameRate = -1;
			SystemInfo.type = DeviceType.Desktop;
		}
	}

	public static class SystemInfo {
		internal static DeviceType type = DeviceType.Desktop;
		public static DeviceType deviceType { get { return type; } }
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}
}
