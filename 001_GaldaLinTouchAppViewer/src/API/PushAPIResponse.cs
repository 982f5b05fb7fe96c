/*
 * Holds one push notification as returned by the push API and turns it into a Logs record for the
 * push log. ToLogs copies the shared fields directly and packs IsExternalLink into a JSON string
 * stored in Logs.Data.
 */
using System;
using Android.Runtime;
using Newtonsoft.Json;
using GaldaLin.TouchApp.PushLog;


namespace GaldaLin.TouchApp.Viewer.API
{
	[Preserve(AllMembers = true)]
	public class PushAPIResponse
	{
		public PushAPIResponse ()
		{
		}

		public int Id { get; set; }

		public string Title { get; set; }

		public string Url { get; set; }

		public string Message { get; set; }

		public DateTime DateSent { get; set; }

		public bool IsExternalLink{ get; set; }

		public Logs ToLogs()
		{
			var extraProperties = new LogExtraProperties
			{
				IsExternal = IsExternalLink,
			};

			string extra = JsonConvert.SerializeObject(extraProperties);

			return new Logs
			{
				Id = Id,
				Message = Message,
				Title = Title,
				Url = Url,
				DateSent = DateSent,
				Data = extra,
			};
		}
	}
}
