// Stand-in for Android.Util.Log (Mono.Android): the host keeps the log lines for the device to print.
using System;
using System.Collections.Generic;

namespace Android.Util
{
	public static class Log
	{
		/// <summary>Every line logged, oldest first.</summary>
		public static readonly List<string> Lines = new List<string> ();

		static int Write (string level, string tag, string msg)
		{
			lock (Lines)
				Lines.Add (level + "/" + tag + ": " + msg);
			return 0;
		}

		public static int Debug (string tag, string msg) { return Write ("D", tag, msg); }
		public static int Info (string tag, string msg) { return Write ("I", tag, msg); }
		public static int Warn (string tag, string msg) { return Write ("W", tag, msg); }
		public static int Error (string tag, string msg) { return Write ("E", tag, msg); }
	}
}
