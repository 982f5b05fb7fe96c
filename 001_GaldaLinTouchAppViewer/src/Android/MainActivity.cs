/*
 * Runs the app's main web screen. OnCreate starts GCM registration, sets up the page WebView from
 * the current app's settings along with the footer WebView, then loads the url extra or the home
 * page. Because of SingleTop, a later intent to the running screen arrives through OnNewIntent and
 * takes the same path. PageClient serves pages from the offline cache and shows or clears the
 * offline prompt, while FooterClient turns native footer links into OpenNativeLink calls. The
 * prompt field holds the shown prompt or null, and every removal goes through RemoveFragment to
 * keep it in step.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;
using GaldaLin.TouchApp.Footer;

namespace GaldaLin.TouchApp.Viewer.Android
{
	/// <summary>
	/// The app's web screen: the current app's pages, its footer, and the offline prompt over a page
	/// that fails.
	/// </summary>
	[Activity (Label = "@string/app_name", Icon = "@drawable/icon", LaunchMode = LaunchMode.SingleTop)]
	public class MainActivity : Activity
	{
		private const string TAG = "MainActivity";

		WebView webView;
		FooterView footer;
		ErrorPromptFragment prompt;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.Main);

			GcmService.RegisterGCM (this);

			var app = AppCore.CurrentAppInfo;
			webView = FindViewById<WebView> (Resource.Id.webView);
			webView.Settings.JavaScriptEnabled = true;
			if (!string.IsNullOrWhiteSpace (app.UserAgent)) {
				webView.Settings.UserAgentString = app.UserAgent;
			}
			webView.Settings.SetSupportZoom (app.EnableZoom);
			webView.Settings.BuiltInZoomControls = app.EnableZoom;
			webView.Settings.DisplayZoomControls = app.EnableZoomUI;
			webView.SetWebViewClient (new PageClient (this));

			footer = FindViewById<FooterView> (Resource.Id.footerView);
			footer.SetWebViewClient (new FooterClient (this));
			// With no footer address, the footer view is hidden and never loads anything.
			if (string.IsNullOrWhiteSpace (app.FooterBaseUri)) {
				footer.Visibility = ViewStates.Gone;
			} else {
				footer.LoadUrl (app.FooterBaseUri);
			}

			LoadUrlOrHome (Intent.GetStringExtra ("url"));
		}

		protected override void OnNewIntent (Intent intent)
		{
			base.OnNewIntent (intent);
			LoadUrlOrHome (intent.GetStringExtra ("url"));
		}

		protected override void OnStart ()
		{
			base.OnStart ();
			DroidAnalytics.SendScreenView ("Main");
			// The task is not awaited, so the screen does not wait for fresh app info.
			// OnlyOnFaulted means only a failure runs the continuation, where t.Exception is
			// always set.
			AppInfoCache.UpdateAppInfo ().ContinueWith (t => TraceLog.Error (TAG, "Updating the app info failed: {0}", t.Exception.GetBaseException ().Message), TaskContinuationOptions.OnlyOnFaulted);
		}

		public override void OnBackPressed ()
		{
			// Back walks the page history first and leaves the screen only once there is no
			// history left.
			if (webView.CanGoBack ()) {
				webView.GoBack ();
			} else {
				base.OnBackPressed ();
			}
		}

		void LoadUrlOrHome (string url)
		{
			if (url != null) {
				webView.LoadUrl (url);
			} else {
				LoadHomePage ();
			}
		}

		public void LoadHomePage ()
		{
			RemoveFragment (prompt);
			var app = AppCore.CurrentAppInfo;
			webView.LoadUrl (AppCore.IsDisabled ? app.DisabledUri : app.WebUrl);
		}

		public void ReloadPage ()
		{
			webView.Reload ();
		}

		public void GoBack ()
		{
			if (webView.CanGoBack ()) {
				webView.GoBack ();
			}
		}

		public void RemoveFragment (Fragment fragment)
		{
			if (fragment == null) {
				return;
			}
			FragmentManager.BeginTransaction ().Remove (fragment).Commit ();
			// Forgetting the prompt lets the next ShowPrompt create a fresh one instead of
			// updating a fragment that was removed.
			if (fragment == prompt) {
				prompt = null;
			}
		}

		/// <summary>
		/// Shows the offline prompt for <paramref name="origin"/>, or updates the one already shown.
		/// </summary>
		void ShowPrompt (string origin)
		{
			// Several failing requests reuse one prompt and only change its text, instead of
			// stacking a prompt for each failure.
			if (prompt != null) {
				prompt.SetPromptText (GetString (Resource.String.no_internet, origin));
				return;
			}
			prompt = ErrorPromptFragment.NewInstance (origin, webView.CanGoBack ());
			FragmentManager.BeginTransaction ().Add (Resource.Id.promptContainer, prompt).Commit ();
		}

		void OpenNativeLink (string url)
		{
			var link = FooterNativeUri.Parse (url);
			// The event is sent before the switch, so unknown actions are counted too.
			DroidAnalytics.SendEvent ("Footer", link.Action);
			switch (link.Action) {
			case "camera":
				StartActivity (new Intent (this, typeof (PhotoPreviewActivity)).PutExtra ("url", url));
				break;
			case "share":
				var share = new Intent (Intent.ActionSend).SetType ("text/plain").PutExtra (Intent.ExtraText, AppCore.ShareContent);
				StartActivity (Intent.CreateChooser (share, "Share"));
				break;
			case "pushlog":
				StartActivity (new Intent (this, typeof (PushLogActivity)));
				break;
			case "tenants":
				StartActivity (new Intent (this, typeof (TenantActivity)));
				break;
			default:
				TraceLog.Warn (TAG, "Unknown footer action {0}", link.Action);
				break;
			}
		}

		class PageClient : WebViewClient
		{
			readonly MainActivity activity;

			public PageClient (MainActivity activity)
			{
				this.activity = activity;
			}

			/// <summary>
			/// With CacheEnabledAndroid the pages come through the offline cache.
			/// </summary>
			public override WebResourceResponse ShouldInterceptRequest (WebView view, string url)
			{
				// Returning null lets the WebView fetch the request itself; the same happens on a
				// cache miss.
				if (!AppCore.CurrentAppInfo.CacheEnabledAndroid) {
					return null;
				}
				var page = Cache.Instance.Fetch (url).Result;
				// Only the media type is kept, so a ContentType of "text/html; charset=iso-8859-1"
				// becomes "text/html", and the encoding is always given as utf-8.
				return page == null ? null : new WebResourceResponse (page.ContentType?.Split (';') [0], "utf-8", File.OpenRead (page.File));
			}

			public override void OnPageFinished (WebView view, string url)
			{
				activity.RemoveFragment (activity.prompt);
			}

			public override void OnReceivedError (WebView view, ClientError errorCode, string description, string failingUrl)
			{
				TraceLog.Warn (TAG, "Loading {0} failed: {1}", failingUrl, description);
				activity.ShowPrompt (new Uri (failingUrl).GetLeftPart (UriPartial.Authority));
			}
		}

		class FooterClient : WebViewClient
		{
			readonly MainActivity activity;

			public FooterClient (MainActivity activity)
			{
				this.activity = activity;
			}

			public override bool ShouldOverrideUrlLoading (WebView view, string url)
			{
				if (!FooterNativeUri.IsNativeUri (url)) {
					// Returning false lets the footer WebView follow ordinary links itself;
					// returning true means the app has handled the native link.
					return false;
				}
				activity.OpenNativeLink (url);
				return true;
			}
		}
	}

	/// <summary>
	/// The start: the preview screen for a preview build, the app's web screen otherwise.
	/// </summary>
	[Activity (Label = "@string/app_name", Icon = "@drawable/icon", MainLauncher = true)]
	public class LauncherActivity : Activity
	{
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			StartActivity (new Intent (this, AppCore.IsPreviewApp ? typeof (ChoosePreviewActivity) : typeof (MainActivity)));
			// Finishing removes the launcher from the back stack, so pressing back on the next
			// screen does not land on it.
			Finish ();
		}
	}
}
