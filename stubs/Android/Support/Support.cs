// Stand-ins for the Android support libraries (Android.Support.V4.App, V7.App, V7.Widget), the platform's
// preferences, media, MediaStore and storage folders (Mono.Android): called members only.
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Newtonsoft.Json;

namespace Android.Support.V4.App
{
	public class FragmentActivity : Activity
	{
	}
}

namespace Android.Support.V7.Widget
{
	public class Toolbar : Android.Views.ViewGroup
	{
		public Toolbar (Context context) : base (context) {}
	}
}

namespace Android.Support.V7.App
{
	public class ActionBar : Java.Lang.Object
	{
		public string Title { get; set; }
		public bool DisplayHomeAsUp { get; private set; }
		public void SetDisplayHomeAsUpEnabled (bool showHomeAsUp) { DisplayHomeAsUp = showHomeAsUp; }
	}

	public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
	{
		public ActionBar SupportActionBar { get; private set; }

		public void SetSupportActionBar (Android.Support.V7.Widget.Toolbar toolbar)
		{
			// Ignores the toolbar and makes a new ActionBar on every call, whereas the support
			// library's bar wraps the given toolbar.
			SupportActionBar = new ActionBar ();
		}
	}
}

namespace Android.Preferences
{
	/// <summary>The default shared preferences: a JSON file in the app's data folder.</summary>
	public static class PreferenceManager
	{
		class Preferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
		{
			readonly string file;
			readonly Dictionary<string, string> values;

			public Preferences (string file)
			{
				this.file = file;
				values = File.Exists (file) ? JsonConvert.DeserializeObject<Dictionary<string, string>> (File.ReadAllText (file)) : new Dictionary<string, string> ();
			}

			public string GetString (string key, string defValue)
			{
				string value;
				return values.TryGetValue (key, out value) ? value : defValue;
			}

			public ISharedPreferencesEditor Edit () { return this; }
			/// <summary>
			/// A put reaches GetString at once, before Apply, whereas Android keeps editor changes
			/// apart until apply or commit.
			/// </summary>
			public ISharedPreferencesEditor PutString (string key, string value) { values [key] = value; return this; }
			public void Apply () { File.WriteAllText (file, JsonConvert.SerializeObject (values)); }
		}

		public static ISharedPreferences GetDefaultSharedPreferences (Context context)
		{
			return new Preferences (Path.Combine (Android.App.Application.Context.DataFolder, "default_preferences.json"));
		}
	}
}

namespace Android.Media
{
	public enum RingtoneType
	{
		Notification = 2,
	}

	public static class RingtoneManager
	{
		public static Android.Net.Uri GetDefaultUri (RingtoneType type)
		{
			// Any type gives the notification sound's URI.
			return Android.Net.Uri.Parse ("content://settings/system/notification_sound");
		}
	}
}

namespace Android.Provider
{
	public static class MediaStore
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
		public const string ExtraOutput = "output";
	}
}

namespace Android.OS
{
	/// <summary>The device's storage: a "storage" folder beside the app's data folder.</summary>
	public static class Environment
	{
		public static readonly string DirectoryPictures = "Pictures";

		public static Java.IO.File GetExternalStoragePublicDirectory (string type)
		{
			return new Java.IO.File (Path.Combine (Android.App.Application.Context.DataFolder, "..", "storage", type));
		}
	}
}
