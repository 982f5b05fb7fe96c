// Stand-in for Android.Content (Mono.Android): see README.md. The host makes the application's Context
// with its data folder and the app's Assets folder; any other Context (an Activity) shares them.
using System;
using System.IO;

namespace Android.Content
{
	public enum FileCreationMode
	{
		Private = 0,
	}

	public class Context : Java.Lang.Object
	{
		public const string NotificationService = "notification";
		public const string LocationService = "location";

		readonly string dataFolder;
		readonly Res.AssetManager assets;

		public Context (string dataFolder, string assetsFolder)
		{
			this.dataFolder = dataFolder;
			if (dataFolder != null)
				Directory.CreateDirectory (dataFolder);
			assets = new Res.AssetManager (assetsFolder);
		}

		public Context ()
			: this (App.Application.Context?.dataFolder, App.Application.Context?.assets.Folder)
		{
		}

		public Res.Resources Resources {
			// This stub always returns the system resources, while Android returns the app's own
			// resources here.
			get { return Res.Resources.System; }
		}

		public string GetString (int resId, params object[] formatArgs)
		{
			return Resources.GetString (resId, formatArgs);
		}

		public ContentResolver ContentResolver { get; } = new ContentResolver ();

		internal string DataFolder {
			get { return dataFolder; }
		}

		public object GetSystemService (string name)
		{
			return name == NotificationService ? App.Host.Notifications : name == LocationService ? (object) Android.Locations.LocationManager.Instance : null;
		}

		public Res.AssetManager Assets {
			get { return assets; }
		}

		/// <summary>The app's own folder of that name: &lt;data&gt;/app_&lt;name&gt;, made when missing.</summary>
		public Java.IO.File GetDir (string name, FileCreationMode mode)
		{
			var dir = new Java.IO.File (Path.Combine (dataFolder, "app_" + name));
			dir.Mkdirs ();
			return dir;
		}
	}
}

namespace Android.Content
{
	public class ContentResolver : Java.Lang.Object
	{
		public Stream OpenInputStream (Android.Net.Uri uri)
		{
			// Any Uri is read as a local file path in this stub, while Android resolves content
			// Uris through their content provider.
			return File.OpenRead (uri.Path);
		}
	}
}

namespace Android.Content.Res
{
	public class AssetManager : Java.Lang.Object
	{
		internal readonly string Folder;

		internal AssetManager (string folder)
		{
			Folder = folder;
		}

		public Stream Open (string fileName)
		{
			var path = Path.Combine (Folder ?? "", fileName);
			if (!System.IO.File.Exists (path))
				throw new Java.IO.FileNotFoundException (fileName);
			return System.IO.File.OpenRead (path);
		}
	}
}
