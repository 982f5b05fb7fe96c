/*
 * Lists the push log, showing the locally stored entries at once and again after RefreshLogs has
 * brought them up to date, and routes a tapped entry to its Url.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using GaldaLin.TouchApp.PushLog;
using Newtonsoft.Json;

namespace GaldaLin.TouchApp.Viewer.Android
{
	/// <summary>
	/// The push log: the pushes received and the server's, newest first. Tapping one marks it read and
	/// opens its Url.
	/// </summary>
	[Activity (Label = "Messages")]
	public class PushLogActivity : Activity
	{
		private const string TAG = "PushLog";

		PushLogAdapter adapter;

		protected override async void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.PushLog);

			var list = FindViewById<ListView> (Resource.Id.pushLogList);
			adapter = new PushLogAdapter (this, AppCore.PushLogDB.GetLogs ());
			list.Adapter = adapter;
			list.ItemClick += LogClicked;

			// OnCreate is async void, so this catch is what keeps a refresh failure from escaping;
			// on failure the list keeps showing the local entries.
			try {
				await AppCore.PushLogDB.RefreshLogs ();
				adapter.RefreshLogs (AppCore.PushLogDB.GetLogs ());
			} catch (Exception ex) {
				TraceLog.Error (TAG, "Refreshing the push log failed: {0}", ex.Message);
			}
		}

		protected override void OnStart ()
		{
			base.OnStart ();
			DroidAnalytics.SendScreenView ("Push Log");
		}

		void LogClicked (object sender, AdapterView.ItemClickEventArgs e)
		{
			var log = adapter [e.Position];
			AppCore.PushLogDB.MarkRead (log);
			adapter.NotifyDataSetChanged ();

			// A null Data is read as an empty JSON object. External entries open in whichever app
			// handles the Url, and the rest open in MainActivity through its url extra.
			var extra = JsonConvert.DeserializeObject<LogExtraProperties> (log.Data ?? "{}");
			if (extra.IsExternal) {
				StartActivity (new Intent (Intent.ActionView, global::Android.Net.Uri.Parse (log.Url)));
			} else {
				StartActivity (new Intent (this, typeof (MainActivity)).PutExtra ("url", log.Url));
			}
		}
	}
}
