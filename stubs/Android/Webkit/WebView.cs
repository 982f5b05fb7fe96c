// Stand-in for Android.Webkit (Mono.Android): see README.md. Nothing is rendered.
using Android.Content;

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
	}

	public class WebView : Java.Lang.Object
	{
		public WebView (Context context)
		{
			if (Android.OS.Looper.MyLooper () != Android.OS.Looper.MainLooper)
				throw new Java.Lang.Throwable ("A WebView must be made on the main thread");
			Settings = new WebSettings ();
		}

		public WebSettings Settings { get; private set; }

		public void Destroy ()
		{
		}
	}
}
