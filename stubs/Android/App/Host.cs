// The Android host's activity manager: it makes the app's activities (an explicit intent's, or the one
// whose [Activity]/[IntentFilter] attributes take the intent), keeps their stack and calls their
// overrides in Android's order on the main looper. Intents that no app activity takes are recorded as
// started; the device (stubs/Device) and the tests drive the app through the members below.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.App
{
	public static class Host
	{
		public static readonly List<Activity> Stack = new List<Activity> ();
		public static readonly List<Intent> Started = new List<Intent> ();
		public static readonly List<Dialog> Dialogs = new List<Dialog> ();
		public static readonly NotificationManager Notifications = new NotificationManager ();
		static int pendingRequest = -1;

		public static Activity Top {
			get { return Stack.LastOrDefault (); }
		}

		/// <summary>Runs the action on the main looper, waits for it and for the work it posts.</summary>
		public static void Run (Action action)
		{
			Exception error = null;
			Post (() => { try { action (); } catch (Exception e) { error = e; } });
			Idle ();
			if (error != null)
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture (error).Throw ();
		}

		/// <summary>Waits until the main looper has nothing left to run.</summary>
		public static void Idle ()
		{
			while (Looper.MainLooper.Pending > 0)
				Thread.Sleep (5);
		}

		static void Post (Action action)
		{
			new Handler (Looper.MainLooper).Post (action);
		}

		static Type Resolve (Intent intent)
		{
			if (intent.Component != null)
				return intent.Component;
			return Resources.Designer.Assembly.GetTypes ().Where (t => typeof (Activity).IsAssignableFrom (t)).FirstOrDefault (t => intent.Action == Intent.ActionMain
				? t.GetCustomAttribute<ActivityAttribute> ()?.MainLauncher == true
				: t.GetCustomAttributes<IntentFilterAttribute> ().Any (f => f.Actions.Contains (intent.Action) && f.DataScheme != null && f.DataScheme == intent.Data?.Scheme));
		}

		/// <summary>Delivers an intent from outside the app (the launcher, a link, adb's am start).</summary>
		public static void Deliver (Intent intent)
		{
			Run (() => StartActivity (Application.Context, intent, -1));
		}

		internal static void StartActivity (Context from, Intent intent, int requestCode)
		{
			var type = Resolve (intent);
			if (type == null) {
				lock (Started)
					Started.Add (intent);
				if (requestCode >= 0)
					pendingRequest = requestCode;
				return;
			}
			Post (() => {
				if ((intent.Flags & ActivityFlags.ClearTask) != 0)
					Stack.ToList ().ForEach (Remove);
				var top = Top;
				if (top != null && top.GetType () == type && type.GetCustomAttribute<ActivityAttribute> ()?.LaunchMode == LaunchMode.SingleTop) {
					top.Intent = intent;
					top.NewIntent (intent);
					return;
				}
				top?.Pause ();
				top?.Stop ();
				var activity = (Activity) Activator.CreateInstance (type);
				activity.Intent = intent;
				Stack.Add (activity);
				Launch (activity, null);
			});
		}

		static void Launch (Activity activity, Bundle state)
		{
			activity.Create (state);
			activity.Start ();
			if (state != null)
				activity.RestoreState (state);
			activity.Resume ();
			activity.OptionsMenu = new Menu ();
			activity.OnCreateOptionsMenu (activity.OptionsMenu);
		}

		static void Remove (Activity activity)
		{
			activity.Pause ();
			activity.Stop ();
			activity.Destroy ();
			Stack.Remove (activity);
		}

		internal static void Finish (Activity activity)
		{
			activity.IsFinishing = true;
			Post (() => {
				if (!Stack.Contains (activity))
					return;
				bool wasTop = activity == Top;
				Remove (activity);
				if (wasTop && Top != null) {
					Top.Start ();
					Top.Resume ();
				}
			});
		}

		public static void Back ()
		{
			Run (() => Top?.OnBackPressed ());
		}

		/// <summary>Recreates the top activity with the state it saves, as after a configuration change.</summary>
		public static void Recreate ()
		{
			Run (() => {
				var old = Top;
				var state = new Bundle ();
				old.SaveState (state);
				old.Pause ();
				old.Stop ();
				old.Destroy ();
				var activity = (Activity) Activator.CreateInstance (old.GetType ());
				activity.Intent = old.Intent;
				Stack [Stack.Count - 1] = activity;
				Launch (activity, state);
			});
		}

		/// <summary>Answers the intent last started for a result: a camera writes the file to its output, a gallery hands it back.</summary>
		public static void Answer (bool ok, string file)
		{
			Intent started, data = null;
			lock (Started)
				started = Started.Last ();
			var output = started.GetExtra (Android.Provider.MediaStore.ExtraOutput) as Android.Net.Uri;
			if (ok && file != null) {
				if (output != null)
					File.Copy (file, output.Path, true);
				else
					data = new Intent { Data = Android.Net.Uri.FromFile (new Java.IO.File (file)) };
			}
			int request = pendingRequest;
			pendingRequest = -1;
			Run (() => Top.Result (request, ok ? Result.Ok : Result.Canceled, data));
		}

		/// <summary>Presses the button of the dialog on top.</summary>
		public static void PressDialog ()
		{
			Run (() => {
				var dialog = Dialogs.Last (d => d.Button != null);
				dialog.Dismiss ();
				dialog.Button ();
			});
		}

		public static void OpenNotification (int index)
		{
			Intent intent;
			lock (Notifications.Shown)
				intent = Notifications.Shown.Values.ElementAt (index).ContentIntent.Intent;
			Deliver (intent);
		}
	}
}
