/*
 * Tests AppCore's app-info state, AppInfoCache lookups and updates, ServerApi and file downloads
 * against the local test server. SaveAppInfo calls are queued and applied in call order, and
 * ReloadAppInfo reads the saved file back. The bundled app info stays apart from the current one.
 * TestHost.SetAppCore overrides private AppCore flags to reach the non-preview and multi-tenant
 * paths. Each class's constructor resets the host so that saved files and server state do not
 * carry over between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Android.Webkit;
using GaldaLin.TouchApp.Viewer;
using Xunit;

namespace GaldaLin.TouchApp.Tests
{
	public class AppCoreTests
	{
		public AppCoreTests()
		{
			TestHost.Reset();
		}

		[Fact]
		public void BundledAppIsCurrentUntilSavesReplaceItInCallOrder()
		{
			// The test build starts as a single-tenant preview app showing the bundled app.
			Assert.True( AppCore.IsPreviewApp );
			Assert.False( AppCore.IsMulti );
			Assert.Equal( "Demo App", AppCore.CurrentAppInfo.Name );
			Assert.Equal( "http://127.0.0.1:8790/Data.asmx", AppCore.BuildInfoData.WebServiceAddress );

			// StreamCopy gives independent copies, so editing one does not change CurrentAppInfo
			// before it is saved.
			var first = AppCore.CurrentAppInfo.StreamCopy();
			first.Name = "First";
			var second = AppCore.CurrentAppInfo.StreamCopy();
			second.Name = "Second";
			AppCore.SaveAppInfo( first );
			var saves = AppCore.SaveAppInfo( second );
			// SaveAppInfo(null) queues nothing new and returns the same task as the last call, so
			// waiting on it waits for every queued save.
			Assert.Same( saves, AppCore.SaveAppInfo( null ) );
			saves.Wait();

			// Saves apply in call order, so the second copy, saved last, is current after the
			// queue drains.
			Assert.Same( second, AppCore.CurrentAppInfo );
			AppCore.ReloadAppInfo();
			Assert.Equal( "Second", AppCore.CurrentAppInfo.Name );
			Assert.True( File.Exists( AppCore.FilePath( AppCore.APPINFO_FILE ) ) );
			// Saving never touches BundleAppInfo, which still holds the app shipped with the
			// build.
			Assert.Equal( "Demo App", AppCore.BundleAppInfo.Name );
		}

		[Fact]
		public void PreviewBuildIsNeverDisabled()
		{
			var inactive = AppCore.CurrentAppInfo.StreamCopy();
			inactive.IsActive = false;
			AppCore.SaveAppInfo( inactive ).Wait();
			// A preview build ignores IsActive; an inactive app counts as disabled only once the
			// preview flag is cleared.
			Assert.False( AppCore.IsDisabled );

			TestHost.SetAppCore( "_isPreviewApp", false );
			Assert.True( AppCore.IsDisabled );
		}

		[Fact]
		public void UniqueFileNamesAreNewDatFilesInTheFolder()
		{
			var dir = AppCore.DataPath;
			var name = AppCore.GetUniqueFileName( dir );
			// Generated names end in GEN_FILE_SUFFIX and never name a file that already exists.
			Assert.EndsWith( AppCore.GEN_FILE_SUFFIX, name );
			Assert.False( File.Exists( Path.Combine( dir, name ) ) );
			var path = AppCore.GetUniqueFilePath( dir );
			Assert.Equal( dir, Path.GetDirectoryName( path ) );
			// Two calls give different names, and the path form joins the name to the given
			// folder.
			Assert.NotEqual( name, Path.GetFileName( path ) );
		}

		[Fact]
		public void DefaultUserAgentComesFromWebSettingsOrAWebViewOnTheMainLooper()
		{
			var saved = Build.VERSION.SdkInt;
			try
			{
				// At the current SDK level the user agent comes straight from WebSettings.
				WebSettings.DeviceUserAgent = "Device/17";
				Assert.Equal( "Device/17", AppCore.DefaultUserAgent );

				// Reset clears the cached user agent, so the next read takes the path for the new
				// SDK level.
				TestHost.Reset();
				// At JellyBean the agent is still resolved when read from a pool thread, and below
				// from the main looper through a Handler post.
				Build.VERSION.SdkInt = BuildVersionCodes.JellyBean;
				WebSettings.DeviceUserAgent = "Device/16";
				Assert.Equal( "Device/16", Task.Run( () => AppCore.DefaultUserAgent ).Result );

				TestHost.Reset();
				WebSettings.DeviceUserAgent = "Device/16 main";
				string onMain = null;
				using( var done = new ManualResetEventSlim() )
				{
					new Handler( Looper.MainLooper ).Post( () => { onMain = AppCore.DefaultUserAgent; done.Set(); } );
					// The wait is bounded at five seconds, so a hang shows up as a failed equality
					// instead of a stuck test.
					done.Wait( 5000 );
				}
				Assert.Equal( "Device/16 main", onMain );
			}
			finally
			{
				// SdkInt is static, so it is restored to keep the change out of other tests.
				Build.VERSION.SdkInt = saved;
			}
		}
	}

	public class AppInfoCacheTests
	{
		public AppInfoCacheTests()
		{
			TestHost.Reset();
		}

		[Fact]
		public async Task AppInfoIsLookedUpByEmailOrByTheBundlesMemberAndAppId()
		{
			// A blank email or app id throws synchronously, before any task is returned, and
			// whitespace counts as blank.
			Assert.Throws<ArgumentNullException>( () => { AppInfoCache.GetAppInfoAsync( " ", "7" ); } );
			Assert.Throws<ArgumentNullException>( () => { AppInfoCache.GetAppInfoAsync( "demo@galdalin.test", "" ); } );

			// The email match ignores case, but the same email with another app id gives null.
			var byEmail = await AppInfoCache.GetAppInfoAsync( "SHOPS@galdalin.test", "9" );
			Assert.Equal( "Shops", byEmail.Name );
			Assert.True( byEmail.IsMultiTenant );
			Assert.False( byEmail.CanPreview );
			Assert.Null( await AppInfoCache.GetAppInfoAsync( "shops@galdalin.test", "7" ) );

			// Called without arguments, the lookup uses the member and app id of the bundled app.
			var byMember = await AppInfoCache.GetAppInfoAsync();
			Assert.Equal( 7, byMember.AppId );
			Assert.Equal( "http://127.0.0.1:8790/files/apps/7/footer.html", byMember.FooterBaseUri );

			var view = await AppInfoCache.GetAppViewAsync( "demo@galdalin.test", "7" );
			Assert.Equal( "Demo App", view.Name );
			Assert.Null( await AppInfoCache.GetAppViewAsync( "nobody@galdalin.test", "7" ) );
		}

		[Fact]
		public async Task UpdateAppInfoCopiesTheServersFieldsIntoTheSavedAppInfo()
		{
			var current = AppCore.CurrentAppInfo.StreamCopy();
			current.ShareContent = "old";
			current.WebUrl = "http://127.0.0.1:8790/files/apps/7/page2.html";
			await AppCore.SaveAppInfo( current );
			// Marking app 7 as paid is what makes IsActive and CanPreview come back true after the
			// update.
			TestHost.Server.SetSubscription( 7, true );

			// The update copies the server's fields into the saved app info, replacing the edited
			// share text and web url.
			await AppInfoCache.UpdateAppInfo();

			AppCore.ReloadAppInfo();
			Assert.Equal( "Try the Demo App", AppCore.CurrentAppInfo.ShareContent );
			Assert.Equal( "http://127.0.0.1:8790/files/apps/7/index.html", AppCore.CurrentAppInfo.WebUrl );
			Assert.True( AppCore.CurrentAppInfo.IsActive );
			Assert.True( AppCore.CurrentAppInfo.CanPreview );
		}

		[Fact]
		public async Task UpdateAppInfoKeepsAnInvalidWebUrlOutAndRevokesAnAppTheServerLacks()
		{
			var broken = AppCore.CurrentAppInfo.StreamCopy();
			// For app 11 the server's web url is not taken over, so the url already saved stays.
			broken.AppId = 11;
			broken.MemberEmail = "broken@galdalin.test";
			await AppCore.SaveAppInfo( broken );
			TestHost.Server.SetSubscription( 11, true );

			await AppInfoCache.UpdateAppInfo();
			Assert.Equal( "http://127.0.0.1:8790/files/apps/7/index.html", AppCore.CurrentAppInfo.WebUrl );
			Assert.True( AppCore.CurrentAppInfo.IsActive );

			var gone = AppCore.CurrentAppInfo.StreamCopy();
			// For an app id the server lacks, the update clears IsActive and CanPreview.
			gone.AppId = 404;
			await AppCore.SaveAppInfo( gone );
			await AppInfoCache.UpdateAppInfo();
			Assert.False( AppCore.CurrentAppInfo.IsActive );
			Assert.False( AppCore.CurrentAppInfo.CanPreview );

			// An already cancelled token gives a cancelled task instead of sending a request.
			var cancelled = AppInfoCache.UpdateAppInfo( new CancellationToken( true ) );
			Assert.True( cancelled.IsCanceled );
		}
	}

	public class ServerApiTests
	{
		public ServerApiTests()
		{
			TestHost.Reset();
		}

		[Fact]
		public async Task OnlyAnAppWithAValidSubscriptionBecomesCurrent()
		{
			// An unknown email gives null.
			Assert.Null( await AppCore.ServerApi.GetApplication( "nobody@galdalin.test", "9" ) );

			// GetApplication returns the app even when it is unpaid, but the app becomes current
			// only when ValidSubscription is true.
			var unpaid = await AppCore.ServerApi.GetApplication( "shops@galdalin.test", "9" );
			Assert.Equal( "Shops", unpaid.Name );
			Assert.False( AppCore.ServerApi.ValidSubscription );
			Assert.Equal( 7, AppCore.CurrentAppInfo.AppId );

			TestHost.Server.SetSubscription( 9, true );
			var paid = await AppCore.ServerApi.GetApplication( "shops@galdalin.test", "9" );
			Assert.True( AppCore.ServerApi.ValidSubscription );
			Assert.Same( paid, AppCore.CurrentAppInfo );
			Assert.Equal( "Shops", ( await AppCore.ServerApi.GetApplicationView( "9" ) ).Name );

			// With the server down both calls return null and ValidSubscription falls back to
			// false; the finally restarts the server for later tests.
			TestHost.Server.Stop();
			try
			{
				Assert.Null( await AppCore.ServerApi.GetApplication( "shops@galdalin.test", "9" ) );
				Assert.False( AppCore.ServerApi.ValidSubscription );
				Assert.Null( await AppCore.ServerApi.GetApplicationView( "9" ) );
			}
			finally
			{
				TestHost.Server.Start();
			}
		}

		[Fact]
		public async Task DownloadFileWritesIntoTheDataFolderWithProgress()
		{
			var reports = new List<Tuple<int, int>>();
			// This download replaces the saved app info file, as the reload below shows.
			await AppCore.FileSys.DownloadFile( "http://127.0.0.1:8790/files/apps/9/appinfo.xml", CancellationToken.None, new SyncProgress( reports ) );

			var path = AppCore.FilePath( AppCore.APPINFO_FILE );
			var length = (int)new FileInfo( path ).Length;
			// The last progress report has both values equal to the final file length, so an
			// n-byte file ends with (n, n).
			Assert.Equal( Tuple.Create( length, length ), reports[ reports.Count - 1 ] );
			AppCore.ReloadAppInfo();
			Assert.Equal( "Shops", AppCore.CurrentAppInfo.Name );
		}

		/// <summary>
		/// Report adds to the list at once, unlike Progress&lt;T&gt;, which posts to a captured
		/// context, so the list is complete when the await returns.
		/// </summary>
		class SyncProgress : IProgress<Tuple<int, int>>
		{
			readonly List<Tuple<int, int>> _reports;

			public SyncProgress( List<Tuple<int, int>> reports )
			{
				_reports = reports;
			}

			public void Report( Tuple<int, int> value )
			{
				_reports.Add( value );
			}
		}
	}
}
