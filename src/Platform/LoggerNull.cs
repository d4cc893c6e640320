/*
 * A logger that discards every message, formatted message, exception and assertion. Code that
 * needs an ILogger can run with it and produce no output.
 */
using System;

namespace Platform
{
	public class LoggerNull : ILogger
	{
		public void Log(string message) { }
		public void LogFormat(string format, params object[] args) { }
		public void LogWarn(string message) { }
		public void LogWarnFormat(string format, params object[] args) { }
		public void LogError(string message) { }
		public void LogErrorFormat(string format, params object[] args) { }
		public void LogException(Exception e) { }
		public void Assert(bool assert, string message) { }
		public void AssertFormat(bool assert, string format, params object[] args) { }
	}
}
