// Small working replacement of the UnityDebugger logging library, written from its callers; not the library's code.
using UnityEngine;

namespace UnityDebugger {
	// How much gets through, from nothing to everything.
	public enum LogLevel { None, Errors, Warnings, All }

	// Forwards to UnityEngine.Debug while LogLevel lets the message through. Asserts log an error, never throw.
	public static class Debugger {
		public static LogLevel LogLevel { get; set; } = LogLevel.All;

		public static void Log(object message, Object context = null) {
			if (LogLevel >= LogLevel.All) { Debug.Log(message, context); }
		}

		public static void LogWarning(object message, Object context = null) {
			if (LogLevel >= LogLevel.Warnings) { Debug.LogWarning(message, context); }
		}

		public static void LogError(object message, Object context = null) {
			if (LogLevel >= LogLevel.Errors) { Debug.LogError(message, context); }
		}

		public static void Assert(bool condition, string message) {
			if (!condition) { LogError("Assertion failed: " + message); }
		}

		// A destroyed Unity object counts as null.
		public static void AssertNotNull(object obj, string name, Object context = null) {
			if (obj == null || (obj is Object unityObject && unityObject == null)) {
				LogError("Assertion failed: " + name + " is null", context);
			}
		}
	}
}
