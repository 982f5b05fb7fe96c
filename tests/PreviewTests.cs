/*
 * Tests the preview flow. The launcher intent opens ChoosePreviewActivity in a preview build and
 * MainActivity otherwise. The preview button validates the email and app id fields, asks the
 * server for the app and refuses an unlicensed one. On success it downloads the app info,
 * registers with the notification hub under the app's tag and offers the app in a dialog. Deep
 * links with the preview scheme fill the fields and submit, reusing a screen that is already open.
 * The demo button clears the previous preview and opens the bundled app.
 */
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using GaldaLin.TouchApp.PushLog;
using GaldaLin.TouchApp.Viewer;
using GaldaLin.TouchApp.Viewer.Android;
using Xunit;
using Hub = com.microsoft.windowsazure.messaging.NotificationHub;

namespace GaldaLin.TouchApp.Tests
{
	public class PreviewTests
	{
		public PreviewTests()
		{
			TestHost.Reset();
		}

		static string Error( string name )
		{
			return ( (EditText)TestHost.View( name ) ).Error;
		}

		[Fact]
		public void LauncherOpensThePreviewScreenForAPreviewBuildAndTheWebScreenOtherwise()
		{
			Host.Deliver( new Intent( Intent.ActionMain ) );
			Assert.IsType<ChoosePreviewActivity>( Host.Top );
			// The preview screen is the only activity on the stack.
			Assert.Single( Host.Stack );

			// The host is reset before switching to a non-preview build, so the launcher decides
			// again from scratch.
			TestHost.Reset();
			TestHost.SetAppCore( "_isPreviewApp", false );
			Host.Deliver( new Intent( Intent.ActionMain ) );
			Assert.IsType<MainActivity>( Host.Top );
		}

		[Fact]
		public void PreviewChecksTheFieldsTheServerAndTheLicenceBeforeOpeningTheApp()
		{
			Host.Deliver( new Intent( Intent.ActionMain ) );
			TestHost.Click( "btnPreview" );
			// Fields are checked in order, so only the first empty one gets an error.
			Assert.Equal( "Email is required", Error( "txtEmail" ) );

			TestHost.Type( "txtEmail", "shops@galdalin.test" );
			TestHost.Click( "btnPreview" );
			Assert.Equal( "AppId is required", Error( "txtAppId" ) );

			TestHost.Type( "txtAppId", "7" );
			TestHost.Click( "btnPreview" );
			// App 7 is not under this email, so the status reports a failed lookup.
			TestHost.WaitFor( () => TestHost.Text( "lblStatus" ) == "Unable to find the appid for this email address." );

			TestHost.Type( "txtAppId", "9" );
			TestHost.Click( "btnPreview" );
			// App 9 exists but is unpaid, so the screen stays open and shows the licence message.
			TestHost.WaitFor( () => TestHost.Text( "lblStatus" ) == "The server does not have a valid license for 'Shops'" );
			Assert.IsType<ChoosePreviewActivity>( Host.Top );

			TestHost.Server.SetSubscription( 9, true );
			TestHost.Click( "btnPreview" );
			// Once app 9 is paid, the download completes and a dialog appears; by then the
			// progress bar is full and the saved file holds the new app.
			TestHost.WaitFor( () => Host.Dialogs.OfType<AlertDialog>().Any() );
			Assert.Equal( "Master App Only", Host.Dialogs.Last().Title );
			var progress = (ProgressBar)TestHost.View( "progressPreviewDownload" );
			Assert.Equal( progress.Max, progress.Progress );
			Assert.Equal( "Shops", SavedAppName( AppCore.FilePath( AppCore.APPINFO_FILE ) ) );
			lock( Hub.Registrations )
			{
				// The app's hub tag is appId_ followed by its id.
				Assert.Contains( Hub.Registrations, r => r.mTags.Contains( "appId_9" ) );
			}

			// Pressing the dialog's button opens MainActivity on the new app's home page.
			Host.PressDialog();
			Assert.IsType<MainActivity>( Host.Top );
			Assert.Equal( "http://127.0.0.1:8790/files/apps/9/index.html", ( (Android.Webkit.WebView)TestHost.View( "webView" ) ).Url );

			// Reopening the preview screen prefills both fields from the last preview.
			Host.Deliver( new Intent( Host.Top, typeof( ChoosePreviewActivity ) ) );
			Assert.Equal( "shops@galdalin.test", TestHost.Text( "txtEmail" ) );
			Assert.Equal( "9", TestHost.Text( "txtAppId" ) );
		}

		static string SavedAppName( string path )
		{
			using( var stream = File.OpenRead( path ) )
			{
				// The saved file is parsed directly with FastLoader, not read through
				// CurrentAppInfo.
				return GaldaLin.TouchApp.Viewer.Utils.FastLoader.LoadAppInfo( stream ).Name;
			}
		}

		[Fact]
		public void DeepLinkFillsTheFieldsAndSubmitsAlsoWhileTheScreenIsOpen()
		{
			// The email in the query is percent-encoded and arrives decoded in the field.
			Host.Deliver( new Intent( Intent.ActionView, Android.Net.Uri.Parse( "zalvemex://preview?email=shops%40galdalin.test&appid=9" ) ) );
			Assert.Equal( "shops@galdalin.test", TestHost.Text( "txtEmail" ) );
			TestHost.WaitFor( () => TestHost.Text( "lblStatus" ) == "The server does not have a valid license for 'Shops'" );

			var screen = Host.Top;
			Host.Deliver( new Intent( Intent.ActionView, Android.Net.Uri.Parse( "zalvemex://preview?email=demo@galdalin.test&appid=9" ) ) );
			// The second deep link goes to the open screen instead of starting a new one, and
			// submits again with the new values.
			Assert.Same( screen, Host.Top );
			Assert.Equal( "demo@galdalin.test", TestHost.Text( "txtEmail" ) );
			TestHost.WaitFor( () => TestHost.Text( "lblStatus" ) == "Unable to find the appid for this email address." );
		}

		[Fact]
		public void DemoClearsThePreviousPreviewAndOpensTheBundledApp()
		{
			var other = AppCore.CurrentAppInfo.StreamCopy();
			other.Name = "Old preview";
			AppCore.SaveAppInfo( other ).Wait();
			AppCore.PushLogDB.AddLog( new Logs { Title = "old" } );
			// Sets up what an earlier preview leaves behind: saved app info, a push log, a cached
			// page and a notification.
			var cached = Cache.Instance.Fetch( "http://127.0.0.1:8790/files/apps/9/index.html" ).Result;
			Host.Notifications.Notify( 1, new Notification.Builder( Application.Context ).SetContentTitle( "old" ).Build() );
			Host.Deliver( new Intent( Intent.ActionMain ) );
			// Waiting for the startup registration ensures it is done before the demo clears it.
			TestHost.WaitFor( () => Hub.Registrations.Count == 1 );

			// The log line count taken before the click lets the wait below look only at lines
			// logged afterwards.
			int logged = Android.Util.Log.Lines.Count;
			TestHost.Click( "btnDemo" );

			Assert.IsType<MainActivity>( Host.Top );
			Assert.Single( Host.Stack );
			Assert.Equal( "Demo App", AppCore.CurrentAppInfo.Name );
			Assert.False( File.Exists( AppCore.FilePath( AppCore.APPINFO_FILE ) ) );
			Assert.False( File.Exists( cached.File ) );
			Assert.Empty( AppCore.PushLogDB.GetLogs() );
			Assert.Empty( Host.Notifications.Shown );
			// A log line ending in an empty tag list shows the hub registration was redone without
			// the previous app's tags.
			TestHost.WaitFor( () => Android.Util.Log.Lines.Skip( logged ).Any( l => l.EndsWith( ", tags: " ) ) );
		}
	}
}
