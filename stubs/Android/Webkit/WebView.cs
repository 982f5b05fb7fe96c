// Stand-in for Android.Webkit (Mono.Android): LoadUrl asks the WebViewClient's ShouldInterceptRequest
// first, else GETs the URL with the settings' user agent, then calls OnPageFinished, or OnReceivedError
// with the failing URL, on the main looper. It keeps the back history. Nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;

namespace Android.Webkit
{
	public class WebSettings : Java.Lang.Object
	{
		/// <summary>The device's user agent, a setting of the host.</summary>
		public static string DeviceUserAgent = "Mozilla/5.0 (Linux; Android 5.0; Device) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/40.0 Mobile Safari/537.36";

		public static string GetDefaultUserAgent (Context context)
		{
			return DeviceUserAgent;
		}

		public string UserAgentString { get; set; } = DeviceUserAgent;
		public bool JavaScriptEnabled { get; set; }
		public bool BuiltInZoomControls { get; set; }
		public bool DisplayZoomControls { get; set; }
		public bool SupportZoom { get; private set; }
		public void SetSupportZoom (bool support) { SupportZoom = support; }
	}

	public enum ClientError
	{
		Connect = -6,
	}

	public class WebResourceResponse : Java.Lang.Object
	{
		public WebResourceResponse (string mimeType, string encoding, Stream data)
		{
			// The encoding is dropped.
			MimeType = mimeType;
			Data = data;
		}

		public string MimeType { get; private set; }
		public Stream Data { get; private set; }
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading (WebView view, string url) { return false; }
		public virtual WebResourceResponse ShouldInterceptRequest (WebView view, string url) { return null; }
		public virtual void OnPageFinished (WebView view, string url) {}
		public virtual void OnReceivedError (WebView view, ClientError errorCode, string description, string failingUrl) {}
	}

	public class WebView : Android.Views.ViewGroup
	{
		static readonly HttpClient http = new HttpClient ();
		readonly List<string> history = new List<string> ();
		int index = -1;
		WebViewClient client = new WebViewClient ();

		public WebView (Context context) : base (context)
		{
			if (Looper.MyLooper () != Looper.MainLooper)
				throw new Java.Lang.Throwable ("A WebView must be made on the main thread");
			Settings = new WebSettings ();
		}

		public WebView (Context context, Android.Util.IAttributeSet attrs) : this (context) {}
		public WebView (Context context, Android.Util.IAttributeSet attrs, int defStyle) : this (context) {}

		public WebSettings Settings { get; private set; }
		public string Url { get { return index < 0 ? null : history [index]; } }

		/// <summary>What the view shows: the page's text, or the error; for the device to print.</summary>
		public string Page { get; private set; }

		/// <summary>Loads under way.</summary>
		public int Loading { get; private set; }

		public void SetWebViewClient (WebViewClient client)
		{
			this.client = client;
		}

		public void LoadUrl (string url)
		{
			history.RemoveRange (index + 1, history.Count - index - 1);
			history.Add (url);
			index++;
			Load (url);
		}

		public bool CanGoBack () { return index > 0; }

		public void GoBack ()
		{
			if (CanGoBack ())
				Load (history [--index]);
		}

		public void Reload ()
		{
			Load (Url);
		}

		/// <summary>The device taps a link on the page.</summary>
		public void TapLink (string url)
		{
			if (!client.ShouldOverrideUrlLoading (this, url))
				LoadUrl (url);
		}

		void Load (string url)
		{
			Loading++;
			var agent = Settings.UserAgentString;
			var handler = new Handler (Looper.MainLooper);
			Task.Run (async () => {
				string page = null, error = null;
				try {
					var intercepted = client.ShouldInterceptRequest (this, url);
					if (intercepted != null) {
						using (var reader = new StreamReader (intercepted.Data))
							page = reader.ReadToEnd ();
					} else {
						var request = new HttpRequestMessage (HttpMethod.Get, url);
						request.Headers.TryAddWithoutValidation ("User-Agent", agent);
						using (var response = await http.SendAsync (request))
							page = await response.Content.ReadAsStringAsync ();
					}
				} catch (Exception e) {
					error = e.GetBaseException ().Message;
				}
				handler.Post (() => {
					Loading--;
					Page = error ?? page;
					if (error != null)
						client.OnReceivedError (this, ClientError.Connect, error, url);
					else
						client.OnPageFinished (this, url);
				});
			});
		}

		/// <summary>
		/// Does nothing here, so loads under way still post their callbacks afterwards and the view
		/// stays usable.
		/// </summary>
		public void Destroy () {}
	}
}
