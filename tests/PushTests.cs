/*
 * Exercises push registration, delivery and the push log against test doubles. Each test starts
 * from a reset host. Pushes are simulated by building a GCM message intent and delivering it
 * through GcmClient. Results are read from the hub's recorded registrations, the push log
 * database, shown notifications and the activity stack.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Widget;
using Gcm.Client;
using GaldaLin.TouchApp.Viewer;
using GaldaLin.TouchApp.Viewer.Android;
using Xunit;
using Hub = com.microsoft.windowsazure.messaging.NotificationHub;

namespace GaldaLin.TouchApp.Tests
{
	public class PushTests
	{
		public PushTests()
		{
			// xUnit builds a new instance for every test, so resetting here keeps registrations,
			// logs and notifications from leaking between tests.
			TestHost.Reset();
		}

		static string[] Tags()
		{
			// Reads under a lock because the list can be filled while WaitFor is polling it.
			lock( Hub.Registrations )
			{
				// Flattens the tags of every registration into one array, which is empty when
				// there are no registrations.
				return Hub.Registrations.SelectMany( r => r.mTags.Cast<string>() ).ToArray();
			}
		}

		/// <summary>
		/// Extras are key and value pairs, so the count must be even or extras[i + 1] runs past the
		/// end.
		/// </summary>
		static void Push( params string[] extras )
		{
			var intent = new Intent( Constants.INTENT_FROM_GCM_MESSAGE );
			for( int i = 0; i < extras.Length; i += 2 )
			{
				intent.PutExtra( extras[ i ], extras[ i + 1 ] );
			}
			// Blocking on delivery means the log and notifications are complete before any
			// assertion runs.
			GcmClient.Deliver( Application.Context, intent ).Wait();
		}

		[Fact]
		public void RegistersWithGcmAndThenWithTheHubThroughTheBinding()
		{
			// Without a GCM id, the Azure call only logs and adds no hub registration.
			GcmService.RegisterAzure( Application.Context, "appId_7" );
			Assert.Empty( Hub.Registrations );
			Assert.EndsWith( "No GCM registration id yet, not registering with the hub", Android.Util.Log.Lines.Last( l => l.Contains( "GcmService" ) ) );

			GcmService.RegisterGCM( Application.Context );
			// Once GCM registration completes, the tag passed earlier is registered, so the
			// earlier tag request is kept until a GCM id exists.
			TestHost.WaitFor( () => Tags().SequenceEqual( new[] { "appId_7" } ) );
			var pnsHandle = GcmClient.GetRegistrationId( Application.Context );
			Assert.Equal( pnsHandle, Hub.Registrations.Single().mPNSHandle );

			GcmService.RegisterAzure( Application.Context, "appId_9", "vip" );
			// Re-registering replaces the tags in the single registration, and it happens
			// synchronously once a GCM id exists.
			Assert.Equal( new[] { "appId_9", "vip" }, Tags() );
			Assert.Contains( Hub.Registrations.Single().mRegistrationId, Android.Util.Log.Lines.Last() );
			// Registering with no tags empties the tag list but keeps the registration.
			GcmService.RegisterAzure( Application.Context );
			Assert.Empty( Tags() );
			Assert.Single( Hub.Registrations );
		}

		[Fact]
		public void PushIsLoggedAndNotifiedAndOpensThePushLog()
		{
			Push( "title", "Sale", "message", "Half price today", "url", "http://127.0.0.1:8790/files/apps/7/page2.html" );
			var log = AppCore.PushLogDB.GetLogs().Single();
			Assert.Equal( "Half price today", log.Message );
			Assert.Equal( "Sale", Host.Notifications.Shown.Values.Single().Title );

			// Opening notification 0 leads to the push log screen, not to the pushed url.
			Host.OpenNotification( 0 );
			Assert.IsType<PushLogActivity>( Host.Top );
		}

		[Fact]
		public void GeoPushIsShownOnlyWithinItsRadius()
		{
			// The payload's m becomes both the notification text and the logged message.
			const string geo = "{\"m\":\"Near the shop\",\"r\":1000,\"lt\":51.5007,\"ln\":-0.1246}";
			Push( "title", "Nearby", "geo", geo );
			// With no device location, nothing is shown.
			Assert.Empty( Host.Notifications.Shown );

			LocationManager.DeviceLocation = new Location( LocationManager.GpsProvider ) { Latitude = 51.5081, Longitude = -0.0759 };
			Push( "title", "Nearby", "geo", geo );
			// This location lies outside the radius, so nothing is shown.
			Assert.Empty( Host.Notifications.Shown );

			LocationManager.DeviceLocation = new Location( LocationManager.GpsProvider ) { Latitude = 51.5033, Longitude = -0.1196 };
			Push( "title", "Nearby", "geo", geo );
			Assert.Equal( "Near the shop", Host.Notifications.Shown.Values.Single().Text );
			Assert.Equal( "Near the shop", AppCore.PushLogDB.GetLogs().Single().Message );
		}

		[Fact]
		public void PushLogListsNewestFirstAndOpensATappedLog()
		{
			Push( "title", "Received", "message", "Hello", "url", "http://127.0.0.1:8790/files/apps/7/page2.html" );
			Host.Deliver( new Intent( Application.Context, typeof( PushLogActivity ) ) );
			var list = (ListView)TestHost.View( "pushLogList" );
			// The list shows three rows with the new push on top.
			TestHost.WaitFor( () => list.ChildCount == 3 );
			Assert.Equal( "Received", ( (TextView)list.GetChildAt( 0 ).FindViewById( GaldaLin.TouchApp.Viewer.Android.Resource.Id.lblMessageTitle ) ).Text );
			Assert.Equal( "News", ( (TextView)list.GetChildAt( 1 ).FindViewById( GaldaLin.TouchApp.Viewer.Android.Resource.Id.lblMessageTitle ) ).Text );
			Assert.All( Enumerable.Range( 0, 3 ), i => Assert.Equal( Resource.Drawable.item_pushlog, list.GetChildAt( i ).BackgroundResource ) );

			// The second row's url is handed to an ActionView intent, and that row takes the
			// selected background.
			Host.Run( () => list.PerformItemClick( 1 ) );
			Assert.Equal( Intent.ActionView, TestHost.LastStarted().Action );
			Assert.Equal( "http://127.0.0.1:8790/files/apps/7/news.html", TestHost.LastStarted().Data.ToString() );
			Assert.Equal( Resource.Drawable.item_pushlog_selected, list.GetChildAt( 1 ).BackgroundResource );

			// A tap on the new push opens its url in MainActivity's web view and marks the log
			// entry read.
			Host.Run( () => list.PerformItemClick( 0 ) );
			Assert.IsType<MainActivity>( Host.Top );
			TestHost.WaitFor( () => ( (Android.Webkit.WebView)TestHost.View( "webView" ) ).Url == "http://127.0.0.1:8790/files/apps/7/page2.html" );
			Assert.True( AppCore.PushLogDB.GetLogs()[ 0 ].IsRead );
		}
	}
}
