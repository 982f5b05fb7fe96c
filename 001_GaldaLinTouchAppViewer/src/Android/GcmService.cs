/*
 * Connects the app to push messages and shows them. Once GCM hands out a registration id,
 * OnRegistered registers that id with the notification hub under the current app's tag, and the
 * hub then delivers pushes to OnMessage. OnMessage drops location-bound pushes meant for somewhere
 * else and stores each accepted push in the push log. It then posts a notification that opens the
 * push log screen. RegisterAzure does nothing until GCM has registered, because it needs the id
 * that GcmClient keeps.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Media;
using Gcm.Client;
using GaldaLin.TouchApp.PushLog;
using WindowsAzure.Messaging;

namespace GaldaLin.TouchApp.Viewer.Android
{
	/// <summary>
	/// Registers the device with GCM and the notification hub, and turns each push into a push-log
	/// entry and a notification.
	/// </summary>
	[Service]
	public class GcmService : GcmServiceBase
	{
		private const string TAG = "GcmService";

		/// <summary>
		/// Shared by every instance of the service and changed only through Interlocked.Increment,
		/// so each push gets its own id starting at 1, and a new notification does not replace an
		/// earlier one.
		/// </summary>
		static int lastNotificationId;

		public GcmService () : base (AppCore.BuildInfoData.GcmSenderId)
		{
		}

		public static void RegisterGCM (Context context)
		{
			GcmClient.CheckDevice (context);
			GcmClient.CheckManifest (context);
			GcmClient.Register (context, AppCore.BuildInfoData.GcmSenderId);
		}

		/// <summary>
		/// Replaces the device's hub registrations with one for <paramref name="tags"/>.
		/// </summary>
		public static void RegisterAzure (Context context, params string[] tags)
		{
			// This stays empty until GCM has finished registering; OnRegistered calls back in here
			// once it has.
			var pnsHandle = GcmClient.GetRegistrationId (context);
			if (string.IsNullOrEmpty (pnsHandle)) {
				TraceLog.Warn (TAG, "No GCM registration id yet, not registering with the hub");
				return;
			}

			var buildInfo = AppCore.BuildInfoData;
			var hub = new NotificationHub (buildInfo.HubPath, buildInfo.HubConnectionString, context);
			hub.UnregisterAll (pnsHandle);
			var registration = hub.Register (pnsHandle, tags);
			TraceLog.Info (TAG, "Registered with the hub as {0}, tags: {1}", registration.RegistrationId, string.Join (",", tags));
		}

		protected override void OnRegistered (Context context, string registrationId)
		{
			TraceLog.Info (TAG, "GCM registration id {0}", registrationId);
			// For AppId 42 the single tag is appId_42.
			RegisterAzure (context, "appId_" + AppCore.CurrentAppInfo.AppId);
		}

		protected override void OnUnRegistered (Context context, string registrationId)
		{
			TraceLog.Info (TAG, "GCM unregistered {0}", registrationId);
		}

		protected override void OnError (Context context, string errorId)
		{
			TraceLog.Error (TAG, "GCM error {0}", errorId);
		}

		/// <summary>
		/// A push with a location payload is shown only within its Radius, in metres, of its point.
		/// </summary>
		protected override void OnMessage (Context context, Intent intent)
		{
			var title = intent.GetStringExtra ("title");
			var message = intent.GetStringExtra ("message");
			var geoJson = intent.GetStringExtra ("geo");
			if (geoJson != null) {
				var geo = GeoPushData.FromJson (geoJson);
				var locationManager = (LocationManager)context.GetSystemService (Context.LocationService);
				// A GPS fix is tried first and a network fix second; with neither, here stays null
				// and the push is dropped below without being logged or shown.
				var here = locationManager.GetLastKnownLocation (LocationManager.GpsProvider) ?? locationManager.GetLastKnownLocation (LocationManager.NetworkProvider);
				var point = new Location (LocationManager.GpsProvider) { Latitude = geo.Latitude, Longitude = geo.Longitude };
				// With Radius 500, a device 800 m from the point drops the push and one 300 m away
				// keeps it.
				if (here == null || here.DistanceTo (point) > geo.Radius) {
					TraceLog.Info (TAG, "Geo push '{0}' is not for this location", geo.Message);
					return;
				}
				message = geo.Message;
			}

			// The push is logged before the notification is posted, so the push log screen that
			// the notification opens already lists it. DateSent holds the device's local time when
			// the push arrived.
			AppCore.PushLogDB.AddLog (new Logs { Title = title, Message = message, Url = intent.GetStringExtra ("url"), DateSent = DateTime.Now });

			var notification = new Notification.Builder (context)
				.SetContentTitle (title)
				.SetContentText (message)
				.SetSmallIcon (Resource.Drawable.icon)
				.SetAutoCancel (true)
				.SetSound (RingtoneManager.GetDefaultUri (RingtoneType.Notification))
				.SetContentIntent (PendingIntent.GetActivity (context, 0, new Intent (context, typeof (PushLogActivity)), PendingIntentFlags.UpdateCurrent))
				.Build ();
			var notificationManager = (NotificationManager)context.GetSystemService (Context.NotificationService);
			notificationManager.Notify (Interlocked.Increment (ref lastNotificationId), notification);
		}
	}
}
