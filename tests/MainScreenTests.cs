/*
 * Tests the main web screen through the simulated host. Open delivers an intent to MainActivity
 * and waits until both the main and footer WebViews finish loading. The tests cover the home page
 * and user agent, the background app-info refresh, and back navigation inside the WebView before
 * the screen closes. They also cover the disabled page, the offline prompt with its refresh, home
 * and back buttons, the footer's height limit and share link, and cached pages served offline.
 * Dispose restarts the server, since several tests stop it.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using GaldaLin.TouchApp.Viewer;
using GaldaLin.TouchApp.Viewer.Android;
using Xunit;

namespace GaldaLin.TouchApp.Tests
{
	public class MainScreenTests : System.IDisposable
	{
		const string Home = "http://127.0.0.1:8790/files/apps/7/index.html";
		const string Page2 = "http://127.0.0.1:8790/files/apps/7/page2.html";

		public MainScreenTests()
		{
			TestHost.Reset();
		}

		public void Dispose()
		{
			TestHost.Server.Stop();
			TestHost.Server.Start();
		}

		/// <summary>
		/// The view is looked up on every read, so it always reflects the screen now on top.
		/// </summary>
		static WebView Web
		{
			get { return (WebView)TestHost.View( "webView" ); }
		}

		static void Open( Intent intent = null )
		{
			// The default intent has no url extra, so the app's home page loads.
			Host.Deliver( intent ?? new Intent( Application.Context, typeof( MainActivity ) ) );
			TestHost.WaitFor( () => Web.Loading == 0 && ( (WebView)TestHost.View( "footerView" ) ).Loading == 0 );
		}

		static TextView Prompt
		{
			// Null while no offline prompt is shown.
			get { return (TextView)TestHost.View( "Text" ); }
		}

		[Fact]
		public void ShowsTheAppsHomePageRefreshesTheAppInfoAndGoesBackInTheWebViewFirst()
		{
			var current = AppCore.CurrentAppInfo.StreamCopy();
			current.ShareContent = "old";
			// The share text is made stale, so seeing it change below proves the screen refreshed
			// the app info from the server.
			AppCore.SaveAppInfo( current ).Wait();
			var tracker = DroidAnalytics.GATracker;
			int hits = tracker.Hits.Count;

			Open();
			Assert.Equal( Home, Web.Url );
			Assert.Equal( "GaldaLinDemo/1.0", Web.Settings.UserAgentString );
			Assert.Contains( "<h1>Demo App</h1>", Web.Page );
			// Only hits sent since this test started are searched, for a screen view named Main.
			Assert.Contains( tracker.Hits.Skip( hits ), h => h[ "&t" ] == "screenview" && h[ "&cd" ] == "Main" );
			TestHost.WaitFor( () => AppCore.CurrentAppInfo.ShareContent == "Try the Demo App" );

			Host.Run( () => Web.TapLink( Page2 ) );
			TestHost.WaitFor( () => Web.Loading == 0 );
			// The first Back goes back inside the WebView to the home page; the second closes the
			// activity, leaving nothing on top.
			Host.Back();
			Assert.Equal( Home, Web.Url );
			Host.Back();
			TestHost.WaitFor( () => Host.Top == null );

			// A url extra in the intent replaces the home page.
			Open( new Intent( Application.Context, typeof( MainActivity ) ).PutExtra( "url", Page2 ) );
			Assert.Equal( Page2, Web.Url );
		}

		[Fact]
		public void DisabledAppShowsItsDisabledPage()
		{
			TestHost.SetAppCore( "_isPreviewApp", false );
			var inactive = AppCore.CurrentAppInfo.StreamCopy();
			inactive.IsActive = false;
			AppCore.SaveAppInfo( inactive ).Wait();

			Open();
			// In a non-preview build with an inactive app, the screen loads the disabled page
			// instead of the home page.
			Assert.Equal( "http://127.0.0.1:8790/files/apps/7/disabled.html", Web.Url );
		}

		[Fact]
		public void OfflinePromptOffersRefreshHomeAndBack()
		{
			TestHost.Server.Stop();
			Open();
			// The prompt names the base address it could not reach, and the back button stays
			// hidden because no page has loaded yet.
			Assert.Equal( "Unable to reach http://127.0.0.1:8790. Check your internet connection and try again.", Prompt.Text );
			Assert.Equal( ViewStates.Gone, TestHost.View( "button3" ).Visibility );

			TestHost.Server.Start();
			// button1 retries the load, and a successful load removes the prompt.
			TestHost.Click( "button1" );
			TestHost.WaitFor( () => Web.Loading == 0 );
			Assert.Null( Prompt );
			Assert.Contains( "<h1>Demo App</h1>", Web.Page );

			Host.Run( () => Web.TapLink( Page2 ) );
			TestHost.WaitFor( () => Web.Loading == 0 );
			TestHost.Server.Stop();
			Host.Run( () => Web.TapLink( "http://127.0.0.1:8790/files/apps/7/news.html" ) );
			// A failed link after a page that did load shows the prompt with back visible, since
			// there is a page to return to.
			TestHost.WaitFor( () => Prompt != null );
			Assert.Equal( ViewStates.Visible, TestHost.View( "button3" ).Visibility );
			Host.Run( () => Web.Reload() );
			TestHost.WaitFor( () => Web.Loading == 0 );
			// Reloading while offline keeps a single prompt instead of stacking a second one.
			Assert.Single( Host.Top.Content.Tree, v => v.Id == Prompt.Id );

			// button3 goes back to the last page that loaded.
			TestHost.Click( "button3" );
			TestHost.WaitFor( () => Web.Loading == 0 );
			Assert.Equal( Page2, Web.Url );
			Assert.Null( Prompt );

			Host.Run( () => Web.TapLink( "http://127.0.0.1:8790/files/apps/7/news.html" ) );
			TestHost.WaitFor( () => Prompt != null );
			TestHost.Server.Start();
			TestHost.Click( "button2" );
			// button2 removes the prompt at once, before the home page has finished loading.
			Assert.Null( Prompt );
			TestHost.WaitFor( () => Web.Loading == 0 );
			Assert.Equal( Home, Web.Url );
		}

		[Fact]
		public void FooterCollapsesWhenTallerThanFiftyDpAndSharesTheShareContent()
		{
			Open();
			var footer = (FooterView)TestHost.View( "footerView" );
			float density = footer.Resources.DisplayMetrics.Density;
			// At 51 dp the footer collapses to zero height, while at 50 dp it keeps its full
			// height; at density 2 that is 102 px giving 0 and 100 px giving 100.
			int spec = View.MeasureSpec.MakeMeasureSpec( (int)( 51 * density ), MeasureSpecMode.Exactly );
			footer.Measure( spec, spec );
			Assert.Equal( 0, footer.MeasuredHeight );
			spec = View.MeasureSpec.MakeMeasureSpec( (int)( 50 * density ), MeasureSpecMode.Exactly );
			footer.Measure( spec, spec );
			Assert.Equal( (int)( 50 * density ), footer.MeasuredHeight );

			// The share link starts a chooser wrapping a send intent that carries the current
			// share text.
			Host.Run( () => footer.TapLink( "native://share" ) );
			var chooser = TestHost.LastStarted();
			Assert.Equal( Intent.ActionChooser, chooser.Action );
			var share = (Intent)chooser.GetExtra( Intent.ExtraIntent );
			Assert.Equal( Intent.ActionSend, share.Action );
			Assert.Equal( "Try the Demo App", share.GetStringExtra( Intent.ExtraText ) );
		}

		[Fact]
		public void CachedPageStillShowsWithTheServerStopped()
		{
			Open();
			// Caching is on for this app, so the reload below is answered from the cache while the
			// server is down.
			Assert.True( AppCore.CurrentAppInfo.CacheEnabledAndroid );
			TestHost.Server.Stop();
			Host.Run( () => Web.Reload() );
			TestHost.WaitFor( () => Web.Loading == 0 );
			Assert.Contains( "<h1>Demo App</h1>", Web.Page );
			Assert.Null( Prompt );
		}
	}
}
