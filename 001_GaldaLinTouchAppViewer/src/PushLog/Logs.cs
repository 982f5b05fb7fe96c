using System;
using SQLite;

namespace GaldaLin.TouchApp.PushLog
{
	/// <summary>
	/// One push in the push log.
	/// </summary>
	public class Logs
	{
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }
		public string Title { get; set; }
		public string Message { get; set; }
		public string Url { get; set; }
		public DateTime DateSent { get; set; }

		/// <summary>
		/// LogExtraProperties as JSON.
		/// </summary>
		public string Data { get; set; }
		public bool IsRead { get; set; }
	}

	public class LogExtraProperties
	{
		public bool IsExternal { get; set; }
	}
}
