/*
 * Drives the tenant picker end to end. It subscribes app 9 on the test server, loads it, and opens
 * the picker from the footer link. It then checks the rows and icons, that choosing a tenant
 * stores it and reports it to analytics, and that the share text follows the choice.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using GaldaLin.TouchApp.Viewer;
using GaldaLin.TouchApp.Viewer.Android;
using Xunit;

namespace GaldaLin.TouchApp.Tests
{
	public class TenantScreenTests
	{
		public TenantScreenTests()
		{
			TestHost.Reset();
		}

		/// <summary>
		/// Image holds either a Bitmap or a drawable resource id, which is why it is returned as
		/// object.
		/// </summary>
		static object Icon( ListView list, int row )
		{
			return ( (ImageView)list.GetChildAt( row ).FindViewById( Resource.Id.imgIcon ) ).Image;
		}

		[Fact]
		public async Task ListsVisibleTenantsWithTheirIconsAndChoosingOneSetsTheShareContent()
		{
			// The subscription must be enabled before GetApplication fetches app 9.
			TestHost.Server.SetSubscription( 9, true );
			await AppCore.ServerApi.GetApplication( "shops@galdalin.test", "9" );
			TestHost.SetAppCore( "_isMulti", true );
			Host.Deliver( new Intent( Application.Context, typeof( MainActivity ) ) );
			Host.Run( () => ( (FooterView)TestHost.View( "footerView" ) ).TapLink( "native://tenants" ) );

			Assert.IsType<TenantActivity>( Host.Top );
			Assert.Equal( "Choose a shop", Host.Top.Title );
			var list = (ListView)TestHost.View( "tenantList" );
			// Icons load after the rows appear, so the test waits for a bitmap too.
			TestHost.WaitFor( () => list.ChildCount == 3 && Icon( list, 1 ) is Bitmap );
			Assert.Equal( new[] { "North", "South", "All shops" }, Enumerable.Range( 0, 3 ).Select( i => ( (TextView)list.GetChildAt( i ).FindViewById( Resource.Id.lblName ) ).Text ) );
			Assert.Equal( 48, ( (Bitmap)Icon( list, 0 ) ).Width );
			// The "All shops" row has no loaded icon and falls back to the dummy_launcher
			// resource.
			Assert.Equal( Resource.Drawable.dummy_launcher, Icon( list, 2 ) );

			var tracker = DroidAnalytics.GATracker;
			Host.Run( () => list.PerformItemClick( 1 ) );
			Assert.Equal( 92, AppCore.TenantDB.CurrentTenant.Id );
			// The chosen tenant id is sent as custom dimension &cd1.
			Assert.Contains( tracker.Hits, h => h.ContainsKey( "&cd1" ) && h[ "&cd1" ] == "92" );
			Assert.IsType<MainActivity>( Host.Top );

			Host.Run( () => ( (FooterView)TestHost.View( "footerView" ) ).TapLink( "native://share" ) );
			var share = (Intent)TestHost.LastStarted().GetExtra( Intent.ExtraIntent );
			// The share text names the tenant that was just chosen.
			Assert.Equal( "Visit the South shop", share.GetStringExtra( Intent.ExtraText ) );
		}
	}
}
