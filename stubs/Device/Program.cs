// The start: the device's part. It starts the server stand-in, gives the app its Context (a data folder
// and the app's Assets), delivers the launcher intent (or a VIEW intent for a URL given on the command
// line), then reads commands from standard input and prints the top screen after each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Locations;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Stubs.Server;

static class Program
{
	const string Commands = "show | type ID TEXT | click ID | item LIST N | menu ID | back | link WEBVIEW URL | dialog | answer ok|cancel [FILE] | notification N | push KEY=VALUE... | location LAT LON | recreate | open URL | start ACTIVITY | wait MS | quit";
	static int toastsSeen, startedSeen, logSeen;

	static int Main (string[] args)
	{
		var here = AppContext.BaseDirectory;
		var url = args.FirstOrDefault (a => a.Contains ("://"));
		var server = new AppServer (args.FirstOrDefault (a => !a.Contains ("://")) ?? Path.Combine (here, "ServerData"));
		server.Start ();
		Application.Context = new Context (Path.Combine (here, "device-data"), Path.Combine (here, "Assets"));
		typeof (GaldaLin.TouchApp.Viewer.Android.MainActivity).Assembly.GetTypes ();

		Console.WriteLine ("Device started; server at " + server.Prefix + ". Commands: " + Commands);
		Host.Deliver (url != null ? new Intent (Intent.ActionView, Android.Net.Uri.Parse (url)) : new Intent (Intent.ActionMain));
		Settle ();
		Print ();
		string line;
		while ((line = Console.ReadLine ()) != null) {
			var words = line.Trim ().Split (' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			if (words [0] == "quit")
				break;
			try {
				Do (words);
			} catch (Exception e) {
				Console.WriteLine ("! " + e.GetBaseException ().Message);
			}
			Settle ();
			Print ();
		}
		server.Stop ();
		return 0;
	}

	static View Find (string name)
	{
		return Host.Top.FindViewById (Resources.IdOf ("@id/" + name)) ?? throw new ArgumentException ("No view " + name);
	}

	static void Do (string[] w)
	{
		switch (w [0]) {
		case "show": break;
		case "type": Host.Run (() => ((EditText) Find (w [1])).Text = w.Length > 2 ? w [2] : ""); break;
		case "click": Host.Run (() => Find (w [1]).PerformClick ()); break;
		case "item": Host.Run (() => ((ListView) Find (w [1])).PerformItemClick (int.Parse (w [2]))); break;
		case "menu": Host.Run (() => Host.Top.OnOptionsItemSelected (Host.Top.OptionsMenu.Items.First (i => i.ItemId == Resources.IdOf ("@id/" + w [1])))); break;
		case "back": Host.Back (); break;
		case "link": Host.Run (() => ((WebView) Find (w [1])).TapLink (w [2])); break;
		case "dialog": Host.PressDialog (); break;
		case "answer": Host.Answer (w [1] == "ok", w.Length > 2 ? w [2] : null); break;
		case "notification": Host.OpenNotification (int.Parse (w [1])); break;
		case "push":
			var push = new Intent (Gcm.Client.Constants.INTENT_FROM_GCM_MESSAGE);
			foreach (Match m in Regex.Matches (string.Join (" ", w.Skip (1)), @"(\w+)=(\{[^{}]*\}|""[^""]*""|\S+)"))
				push.PutExtra (m.Groups [1].Value, m.Groups [2].Value.Trim ('"'));
			Gcm.Client.GcmClient.Deliver (Application.Context, push).Wait ();
			break;
		case "location":
			var parts = (w [1] + " " + w [2]).Split (' ');
			LocationManager.DeviceLocation = new Location (LocationManager.GpsProvider) { Latitude = double.Parse (parts [0]), Longitude = double.Parse (parts [1]) };
			break;
		case "recreate": Host.Recreate (); break;
		case "open": Host.Deliver (new Intent (Intent.ActionView, Android.Net.Uri.Parse (w [1]))); break;
		case "start":
			var type = typeof (GaldaLin.TouchApp.Viewer.Android.MainActivity).Assembly.GetTypes ().First (t => t.Name == w [1] || t.FullName == w [1]);
			Host.Deliver (new Intent { Component = type });
			break;
		case "wait": Thread.Sleep (int.Parse (w [1])); break;
		default: Console.WriteLine ("? " + Commands); break;
		}
	}

	/// <summary>Waits for the main looper, the pages under way and the work they post.</summary>
	static void Settle ()
	{
		for (int i = 0; i < 50; i++) {
			Thread.Sleep (100);
			Host.Idle ();
			bool busy;
			lock (Host.Dialogs)
				busy = Host.Dialogs.OfType<ProgressDialog> ().Any ();
			if (!busy && (Host.Top?.Content == null || !Host.Top.Content.Tree.OfType<WebView> ().Any (v => v.Loading > 0)))
				break;
		}
	}

	static string Name (View view)
	{
		return view.Id != 0 ? Resources.NameOf ("Id", view.Id) ?? view.Id.ToString () : null;
	}

	static string Describe (View view)
	{
		var parts = new List<string> { Name (view), view.GetType ().Name };
		if (view is TextView text && text.Text != "")
			parts.Add ("\"" + text.Text + "\"");
		if (view is EditText edit && edit.Error != null)
			parts.Add ("error: " + edit.Error);
		if (view is ImageView image && image.Image != null)
			parts.Add ("image: " + (image.Image is int id ? Resources.NameOf ("Drawable", id) : "bitmap " + ((Android.Graphics.Bitmap) image.Image).Width + "x" + ((Android.Graphics.Bitmap) image.Image).Height));
		if (view is ProgressBar bar && bar.Max > 0)
			parts.Add (bar.Progress + "/" + bar.Max);
		if (view is WebView web)
			parts.Add ("url: " + web.Url + " | " + Regex.Replace (web.Page ?? "", "<[^>]+>", " ").Trim ());
		if (view.BackgroundResource != 0)
			parts.Add ("background: " + Resources.NameOf ("Drawable", view.BackgroundResource));
		if (view.Visibility != ViewStates.Visible)
			parts.Add (view.Visibility.ToString ().ToLower ());
		if (!view.Enabled)
			parts.Add ("disabled");
		return string.Join (" ", parts.Where (p => p != null));
	}

	static void Print ()
	{
		var top = Host.Top;
		Console.WriteLine ("== " + (top == null ? "(no activity)" : top.GetType ().Name + (top.Title != null ? " \"" + top.Title + "\"" : "")));
		foreach (var view in top?.Content?.Tree ?? new View [0]) {
			if (view.Parent is ListView list)
				Console.WriteLine ("   row " + list.IndexOf (view) + ": " + string.Join (" | ", view.Tree.Where (v => v.Id != 0).Select (Describe)));
			else if (view.Id != 0 && !(view.Parent?.Parent is ListView) && !(view.Parent is ListView))
				Console.WriteLine ("  " + Describe (view));
		}
		if (top?.OptionsMenu?.Items.Count > 0)
			Console.WriteLine ("  menu: " + string.Join (", ", top.OptionsMenu.Items.Select (i => Resources.NameOf ("Id", i.ItemId) + " \"" + i.Title + "\"")));
		lock (Host.Dialogs)
			foreach (var dialog in Host.Dialogs)
				Console.WriteLine ("  dialog: " + (dialog is ProgressDialog ? "(progress)" : dialog.Title + ": " + dialog.Message));
		lock (Toast.Shown)
			foreach (var toast in Toast.Shown.Skip (toastsSeen))
				Console.WriteLine ("  toast: " + toast);
		toastsSeen = Toast.Shown.Count;
		lock (Host.Notifications.Shown)
			for (int i = 0; i < Host.Notifications.Shown.Count; i++)
				Console.WriteLine ("  notification " + i + ": " + Host.Notifications.Shown.Values.ElementAt (i).Title + ": " + Host.Notifications.Shown.Values.ElementAt (i).Text);
		lock (Host.Started)
			foreach (var intent in Host.Started.Skip (startedSeen))
				Console.WriteLine ("  started: " + intent + (intent.GetExtra (Intent.ExtraIntent) is Intent target ? " -> " + target : ""));
		startedSeen = Host.Started.Count;
		lock (Android.Util.Log.Lines)
			foreach (var line in Android.Util.Log.Lines.Skip (logSeen))
				Console.WriteLine ("  log " + line);
		logSeen = Android.Util.Log.Lines.Count;
	}
}
