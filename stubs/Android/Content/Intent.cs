// Stand-in for Android.Content's Intent, Bundle, Uri and the app-manifest attributes (Mono.Android).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
	public interface IParcelable
	{
	}

	/// <summary>Keyed values, as an Intent's extras or an activity's saved state.</summary>
	public class Bundle : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object> ();

		public bool ContainsKey (string key) { return Values.ContainsKey (key); }
		public void PutString (string key, string value) { Values [key] = value; }
		public void PutBoolean (string key, bool value) { Values [key] = value; }
		public string GetString (string key) { return GetString (key, null); }
		/// <summary>
		/// A stored value of another type throws InvalidCastException in this stub, unlike Android,
		/// which returns false.
		/// </summary>
		public bool GetBoolean (string key) { return Values.ContainsKey (key) && (bool) Values [key]; }

		public string GetString (string key, string defaultValue)
		{
			object value;
			return Values.TryGetValue (key, out value) && value is string ? (string) value : defaultValue;
		}
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object, Android.OS.IParcelable
	{
		readonly string uri;

		Uri (string uri)
		{
			this.uri = uri;
		}

		public static Uri Parse (string uriString) { return new Uri (uriString); }
		public static Uri FromFile (Java.IO.File file) { return new Uri (new System.Uri (file.AbsolutePath).AbsoluteUri); }

		/// <summary>
		/// Here a string with no colon comes back whole as the scheme, while Android returns null
		/// for a relative Uri.
		/// </summary>
		public string Scheme { get { return uri.Split (':') [0]; } }
		/// <summary>
		/// This goes through System.Uri, so a relative string throws here, while Android returns
		/// its path; escapes are decoded in both.
		/// </summary>
		public string Path { get { return System.Uri.UnescapeDataString (new System.Uri (uri).AbsolutePath); } }

		public override string ToString () { return uri; }
	}
}

namespace Android.Content
{
	[Flags]
	public enum ActivityFlags
	{
		ClearTask = 0x00008000,
		NewTask = 0x10000000,
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionGetContent = "android.intent.action.GET_CONTENT";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string CategoryDefault = "android.intent.category.DEFAULT";
		public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
		public const string ExtraEmail = "android.intent.extra.EMAIL";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraStream = "android.intent.extra.STREAM";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraTitle = "android.intent.extra.TITLE";

		public Intent () {}
		public Intent (string action) { Action = action; }
		public Intent (string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		/// <summary>
		/// Only the activity type is kept and the package context is ignored, while Android records
		/// the context's package along with the class name.
		/// </summary>
		public Intent (Context packageContext, Type type) { Component = type; }

		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public Type Component { get; set; }
		public ActivityFlags Flags { get; set; }
		public string Type { get; set; }
		public Android.OS.Bundle Extras { get; } = new Android.OS.Bundle ();

		public Intent AddFlags (ActivityFlags flags) { Flags |= flags; return this; }
		public Intent SetAction (string action) { Action = action; return this; }
		public Intent SetType (string type) { Type = type; return this; }
		public Intent PutExtra (string name, string value) { Extras.Values [name] = value; return this; }
		public Intent PutExtra (string name, string[] value) { Extras.Values [name] = value; return this; }
		public Intent PutExtra (string name, Android.OS.IParcelable value) { Extras.Values [name] = value; return this; }
		public Intent PutExtra (string name, Intent value) { Extras.Values [name] = value; return this; }
		public bool HasExtra (string name) { return Extras.ContainsKey (name); }
		public string GetStringExtra (string name) { return Extras.GetString (name); }
		public object GetExtra (string name) { object value; return Extras.Values.TryGetValue (name, out value) ? value : null; }

		public static Intent CreateChooser (Intent target, string title)
		{
			return new Intent (ActionChooser).PutExtra (ExtraIntent, target).PutExtra (ExtraTitle, title);
		}

		public override string ToString ()
		{
			var extras = Extras.Values.Select (e => e.Key.Replace ("android.intent.extra.", "") + "=" + (e.Value is string[] ? string.Join (",", (string[]) e.Value) : e.Value));
			return string.Join (" ", new [] { Action, Component?.Name, Data?.ToString (), Type }.Concat (extras).Where (s => s != null));
		}
	}

	public abstract class BroadcastReceiver : Context
	{
		public abstract void OnReceive (Context context, Intent intent);
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public string Permission { get; set; }
	}

	public interface ISharedPreferences
	{
		string GetString (string key, string defValue);
		ISharedPreferencesEditor Edit ();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString (string key, string value);
		void Apply ();
	}
}

namespace Android.Content.PM
{
	public enum LaunchMode
	{
		Multiple = 0,
		SingleTop = 1,
	}

	[Flags]
	public enum ConfigChanges
	{
		KeyboardHidden = 0x20,
		Orientation = 0x80,
		ScreenSize = 0x400,
	}
}

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		Ok = -1,
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public bool MainLauncher { get; set; }
		public Android.Content.PM.LaunchMode LaunchMode { get; set; }
		public Type ParentActivity { get; set; }
		public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute (string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; private set; }
		public string[] Categories { get; set; }
		public string DataScheme { get; set; }
		public string DataHost { get; set; }
	}
}
