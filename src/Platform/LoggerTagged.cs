/*
 * Wraps the global logger, prefixing each message or format string with a bracketed tag before
 * forwarding it to Locator.Logger. Lines from one subsystem are then easy to pick out.
 */
using System;

namespace Platform
{
	public class LoggerTagged : ILogger
	{
		readonly string prefix;

		/// <summary>
		/// For example, the tag "Save" gives the prefix "[Save] ", so Log("done") outputs "[Save]
		/// done". In the format methods the prefix becomes part of the format string, so braces in
		/// a tag are read as format syntax.
		/// </summary>
		public LoggerTagged(string tag) { prefix = string.Format("[{0}] ", tag); }

		public void Log( string message ) { Locator.Logger.Log( prefix + message ); }
		public void LogFormat( string format, params object[] args ) { Locator.Logger.LogFormat( prefix + format, args ); }
		public void LogWarn( string message ) { Locator.Logger.LogWarn( prefix + message ); }
		public void LogWarnFormat( string format, params object[] args ) { Locator.Logger.LogWarnFormat( prefix + format, args ); }
		public void LogError( string message ) { Locator.Logger.LogError( prefix + message ); }
		public void LogErrorFormat( string format, params object[] args ) { Locator.Logger.LogErrorFormat( prefix + format, args ); }
		/// <summary>
		/// Logged as a tagged error holding only the type name and message, such as "[Save]
		/// IOException: ...". The stack trace is not passed on.
		/// </summary>
		public void LogException( Exception e ) { LogErrorFormat( "{0}: {1}", e.GetType().Name, e.Message); }
		public void Assert( bool assert, string message ) { Locator.Logger.Assert( assert, prefix + message ); }
		public void AssertFormat( bool assert, string format, params object[] args ) { Locator.Logger.AssertFormat( assert, prefix + format, args ); }
	}
}
