// Plain stand-in for the Unity engine (UnityEngine.Debug, LogType and UnityException), written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum LogType { Error, Assert, Warning, Log, Exception }

	// Writes to the console and raises Application.logMessageReceived; the lines are also kept for EngineHost.Logs.
	public static class Debug {
		internal static readonly List<string> lines = new List<string>();

		static void Write(LogType type, object message, string stackTrace = "") {
			string text = message == null ? "Null" : message.ToString();
			string line = type == LogType.Log ? text : type + ": " + text;
			lines.Add(line);
			Console.WriteLine(stackTrace == "" ? line : line + "\n" + stackTrace);
			Application.RaiseLog(text, stackTrace, type);
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context is ignored in this stub; Unity uses it to link the message to that object in
		/// the Editor console.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

		public static void LogException(Exception exception) {
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}
	}

	public class UnityException : Exception {
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	public class MissingReferenceException : Exception {
		public MissingReferenceException(string message) : base(message) { }
	}
}
