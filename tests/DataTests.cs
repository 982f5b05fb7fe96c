/*
 * Tests the push log store and the tenant store. RefreshLogs merges the server's pushes with logs
 * added locally, contacts the server only when its refresh timeout has passed, and keeps read
 * flags. PushRequests counts server hits on the pushes endpoint to show when a refresh actually
 * went out. The tenant tests load the paid multi-tenant app 9, list its tenants, download icons
 * into the tenant folder and check ShareContent for each current tenant.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GaldaLin.TouchApp.PushLog;
using GaldaLin.TouchApp.Viewer;
using GaldaLin.TouchApp.Viewer.Android;
using Xunit;

namespace GaldaLin.TouchApp.Tests
{
	public class PushLogDBTests
	{
		public PushLogDBTests()
		{
			TestHost.Reset();
		}

		int PushRequests()
		{
			// The server's request list is shared with its handler threads, so it is locked while
			// counting.
			lock( TestHost.Server.Requests )
			{
				return TestHost.Server.Requests.Count( r => r == "/api/apps/7/Pushes" );
			}
		}

		[Fact]
		public async Task RefreshStoresTheServersPushesOnlyWhenDueAndKeepsWhatWasRead()
		{
			var db = AppCore.PushLogDB;
			db.AddLog( new Logs { Title = "Received", Message = "hi", DateSent = new DateTime( 2026, 12, 2 ) } );

			await db.RefreshLogs();
			var logs = db.GetLogs();
			// GetLogs returns the server's two pushes and the locally added log together, in this
			// order.
			Assert.Equal( new[] { "News", "Received", "Welcome" }, logs.Select( l => l.Title ) );
			Assert.Equal( "{\"IsExternal\":true}", logs[ 0 ].Data );
			// A count of one shows the first refresh went to the server.
			Assert.Equal( 1, PushRequests() );

			db.MarkRead( logs[ 0 ] );
			await db.RefreshLogs();
			// A second refresh inside the timeout sends no request.
			Assert.Equal( 1, PushRequests() );

			// ResetRefreshTimeout makes the next refresh due at once.
			db.ResetRefreshTimeout();
			await db.RefreshLogs();
			Assert.Equal( 2, PushRequests() );
			// After refetching from the server, the log marked read stays read and the others stay
			// unread.
			Assert.True( db.GetLogs()[ 0 ].IsRead );
			Assert.False( db.GetLogs()[ 2 ].IsRead );

			db.DeleteAll();
			Assert.Empty( db.GetLogs() );
		}

		[Fact]
		public void GeoPushDataReadsItsShortKeys()
		{
			// The JSON uses short keys: m for the message, r for the radius, ln for the longitude
			// and lt for the latitude.
			var geo = GeoPushData.FromJson( "{\"m\":\"Near the shop\",\"r\":250.5,\"ln\":-0.12,\"lt\":51.5}" );
			Assert.Equal( "Near the shop", geo.Message );
			Assert.Equal( 250.5, geo.Radius );
			Assert.Equal( -0.12, geo.Longitude );
			Assert.Equal( 51.5, geo.Latitude );
			// Null input throws instead of giving an empty object.
			Assert.Throws<ArgumentNullException>( () => GeoPushData.FromJson( null ) );
		}
	}

	public class TenantDBTests
	{
		public TenantDBTests()
		{
			TestHost.Reset();
		}

		[Fact]
		public async Task TenantsAndTheirIconsComeFromTheServer()
		{
			// Paying for app 9 and fetching it makes it current, so the tenant store works on that
			// app's tenants.
			TestHost.Server.SetSubscription( 9, true );
			await AppCore.ServerApi.GetApplication( "shops@galdalin.test", "9" );
			var db = AppCore.TenantDB;

			await db.UpdateTenantList();
			// Id 0 is listed along with the three server tenants, but FindMissingIcons never
			// returns it.
			Assert.Equal( new[] { 0, 91, 92, 93 }, db.Tenants.Select( t => t.Id ).OrderBy( i => i ) );
			Assert.Equal( new[] { 91, 92, 93 }, db.FindMissingIcons().Select( t => t.Id ).OrderBy( i => i ) );

			var north = db.Tenants.Single( t => t.Id == 91 );
			// DownloadIcon returns the id of the tenant it handled, and on success records the
			// icon path in that tenant's settings.
			Assert.Equal( 91, await db.DownloadIcon( north ) );
			var icon = db.FindSettings( 91 ).IconFileLoc;
			// The icon is saved under TENANT_DIR with a generated name ending in GEN_FILE_SUFFIX.
			Assert.Equal( AppCore.TENANT_DIR, Path.GetDirectoryName( icon ) );
			Assert.EndsWith( AppCore.GEN_FILE_SUFFIX, icon );
			Assert.True( File.Exists( icon ) );
			// A tenant whose icon was never downloaded has no settings.
			Assert.Null( db.FindSettings( 92 ) );

			// 93's icon answers 404: nothing is recorded and it stays missing
			Assert.Equal( 93, await db.DownloadIcon( db.Tenants.Single( t => t.Id == 93 ) ) );
			Assert.Null( db.FindSettings( 93 ) );
			Assert.Equal( new[] { 92, 93 }, db.FindMissingIcons().Select( t => t.Id ).OrderBy( i => i ) );

			// One server failure during a refresh still leaves all four tenants listed.
			TestHost.Server.FailNext = 1;
			await db.UpdateTenantList();
			Assert.Equal( 4, db.Tenants.Count );
		}

		[Fact]
		public void ShareContentIsTheCurrentTenantsForAMultiTenantApp()
		{
			TestHost.SetAppCore( "_isMulti", true );
			// In a multi-tenant app with no tenant chosen, the app's own share text is used.
			Assert.Equal( "Try the Demo App", AppCore.ShareContent );

			AppCore.TenantDB.CurrentTenant = new Tenant { Id = 0, ShareContent = "ignored" };
			// Tenant id 0 also falls back to the app's text, and its own ShareContent is ignored.
			Assert.Equal( "Try the Demo App", AppCore.ShareContent );

			AppCore.TenantDB.CurrentTenant = new Tenant { Id = 92, ShareContent = "Visit the South shop" };
			Assert.Equal( "Visit the South shop", AppCore.ShareContent );

			AppCore.TenantDB.CurrentTenant = new Tenant { Id = 93, ShareContent = " " };
			// A blank share text on a real tenant gives null, not the app's text.
			Assert.Null( AppCore.ShareContent );
		}
	}
}
