/*
 * Sends the app's log lines to Android's log at the matching level, with Unexpected as a shortcut
 * for reporting a caught exception.
 */
using System;

namespace GaldaLin.TouchApp.Viewer
{
	/// <summary>
	/// App-wide logging; every level writes through Android.Util.Log. Arguments are formatted into
	/// the message only when some are given.
	/// </summary>
	public static class TraceLog
	{
		public static void Debug( string tag, string format, params object[] args )
		{
			global::Android.Util.Log.Debug( tag, Format( format, args ) );
		}

		public static void Info( string tag, string format, params object[] args )
		{
			global::Android.Util.Log.Info( tag, Format( format, args ) );
		}

		public static void Warn( string tag, string format, params object[] args )
		{
			global::Android.Util.Log.Warn( tag, Format( format, args ) );
		}

		public static void Error( string tag, string format, params object[] args )
		{
			global::Android.Util.Log.Error( tag, Format( format, args ) );
		}

		public static void Unexpected( string tag, Exception ex, string context )
		{
			// An IOException caught in Save with the message "disk full" logs "Unexpected
			// IOException in Save: disk full".
			Error( tag, "Unexpected {0} in {1}: {2}", ex.GetType().Name, context, ex.Message );
		}

		static string Format( string format, object[] args )
		{
			// Without arguments the text is never passed through string.Format, so braces in it,
			// as in "{x}", are logged exactly as written.
			return ( args == null || args.Length == 0 ) ? format : string.Format( format, args );
		}
	}
}
