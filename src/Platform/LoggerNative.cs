/*
 * Sends each log level to the matching Unity Debug call, so messages appear in the Unity console.
 * The format variants hand their arguments to Unity's own formatting.
 */
using UnityEngine;
using System;

namespace Platform
{
	public class LoggerNative : ILogger
	{
		public void Log(string message){ Debug.Log(message); }
		public void LogFormat(string format, params object[] args) { Debug.LogFormat(format, args); }
		public void LogWarn(string message) { Debug.LogWarning(message); }
		public void LogWarnFormat(string format, params object[] args) { Debug.LogWarningFormat(format, args); }
		public void LogError(string message) { Debug.LogError(message); }
		public void LogErrorFormat(string format, params object[] args) { Debug.LogErrorFormat(format, args); }
		/// <summary>
		/// Hands over the exception object itself, so Unity logs its type, message and stack trace.
		/// </summary>
		public void LogException(Exception e) { Debug.LogException(e); }
		public void Assert(bool assert, string message) { }
		public void AssertFormat(bool assert, string format, params object[] args) { }
	}
}
