// Stand-in for Android.App's Activity, Fragment, dialogs and notifications (Mono.Android). The Host
// (Host.cs) makes activities, keeps their stack and calls their overrides in Android's order.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public class Activity : Context
	{
		View content;

		public Intent Intent { get; set; }
		public bool IsFinishing { get; internal set; }
		public string Title { get; set; }
		public LayoutInflater LayoutInflater { get { return new LayoutInflater (this); } }
		public MenuInflater MenuInflater { get; } = new MenuInflater ();
		public FragmentManager FragmentManager { get; private set; }

		/// <summary>The options menu made by OnCreateOptionsMenu, for the device to choose from.</summary>
		public Menu OptionsMenu { get; internal set; }

		/// <summary>The activity's views.</summary>
		public View Content { get { return content; } }

		public Activity ()
		{
			FragmentManager = new FragmentManager (this);
		}

		public void SetContentView (int layoutResID)
		{
			content = LayoutInflater.Inflate (layoutResID, null, false);
		}

		public View FindViewById (int id)
		{
			return content?.FindViewById (id);
		}

		public T FindViewById<T> (int id) where T : View
		{
			return FindViewById (id) as T;
		}

		protected virtual void OnCreate (Bundle savedInstanceState) {}
		protected virtual void OnStart () {}
		protected virtual void OnResume () {}
		protected virtual void OnPause () {}
		protected virtual void OnStop () {}
		protected virtual void OnDestroy () {}
		protected virtual void OnNewIntent (Intent intent) {}
		protected virtual void OnSaveInstanceState (Bundle outState) {}
		protected virtual void OnRestoreInstanceState (Bundle savedInstanceState) {}
		protected virtual void OnActivityResult (int requestCode, Result resultCode, Intent data) {}
		public virtual bool OnCreateOptionsMenu (IMenu menu) { return true; }
		public virtual bool OnOptionsItemSelected (IMenuItem item) { return false; }
		public virtual void OnBackPressed () { Finish (); }

		internal void Create (Bundle state) { OnCreate (state); }
		internal void Start () { OnStart (); }
		internal void Resume () { OnResume (); }
		internal void Pause () { OnPause (); }
		internal void Stop () { OnStop (); }
		internal void Destroy () { OnDestroy (); }
		internal void NewIntent (Intent intent) { OnNewIntent (intent); }
		internal void SaveState (Bundle state) { OnSaveInstanceState (state); }
		internal void RestoreState (Bundle state) { OnRestoreInstanceState (state); }
		internal void Result (int requestCode, Result resultCode, Intent data) { OnActivityResult (requestCode, resultCode, data); }

		public void StartActivity (Intent intent)
		{
			Host.StartActivity (this, intent, -1);
		}

		public void StartActivityForResult (Intent intent, int requestCode)
		{
			Host.StartActivity (this, intent, requestCode);
		}

		public void Finish ()
		{
			Host.Finish (this);
		}
	}

	public class Menu : Java.Lang.Object, IMenu
	{
		public IList<IMenuItem> Items { get; } = new List<IMenuItem> ();
	}

	public class Fragment : Java.Lang.Object
	{
		public Bundle Arguments { get; set; }
		public Activity Activity { get; internal set; }
		public View View { get; internal set; }

		public virtual void OnCreate (Bundle savedInstanceState) {}
		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }

		public string GetString (int resId, params object[] formatArgs)
		{
			return Activity.Resources.GetString (resId, formatArgs);
		}
	}

	public class FragmentManager : Java.Lang.Object
	{
		readonly Activity activity;

		internal FragmentManager (Activity activity)
		{
			this.activity = activity;
		}

		public FragmentTransaction BeginTransaction ()
		{
			return new FragmentTransaction (activity);
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly Activity activity;
		readonly List<Action> steps = new List<Action> ();

		internal FragmentTransaction (Activity activity)
		{
			this.activity = activity;
		}

		public FragmentTransaction Add (int containerViewId, Fragment fragment)
		{
			steps.Add (() => {
				var container = activity.FindViewById<ViewGroup> (containerViewId);
				fragment.Activity = activity;
				// Only OnCreate and OnCreateView run here, with null state, whereas Android also
				// takes a fragment through later lifecycle calls such as OnStart and OnResume.
				fragment.OnCreate (null);
				fragment.View = fragment.OnCreateView (activity.LayoutInflater, container, null);
				container.AddView (fragment.View);
			});
			return this;
		}

		public FragmentTransaction Remove (Fragment fragment)
		{
			steps.Add (() => {
				fragment.View?.Parent?.RemoveView (fragment.View);
				fragment.View = null;
			});
			return this;
		}

		public int Commit ()
		{
			// The steps run at once, in the order they were added, inside Commit; Android instead
			// schedules a committed transaction to run later on the main thread.
			steps.ForEach (s => s ());
			return 0;
		}
	}

	public class Dialog : Java.Lang.Object
	{
		public string Title { get; protected set; }
		public string Message { get; protected set; }
		internal Action Button;

		public void Show ()
		{
			lock (Host.Dialogs)
				Host.Dialogs.Add (this);
		}

		public void Dismiss ()
		{
			lock (Host.Dialogs)
				Host.Dialogs.Remove (this);
		}
	}

	public enum ProgressDialogStyle
	{
		Spinner = 0,
		Horizontal = 1,
	}

	public class ProgressDialog : Dialog
	{
		public ProgressDialog (Context context) {}
		public void SetCancelable (bool flag) {}
		public void SetProgressStyle (ProgressDialogStyle style) {}
	}

	public class DialogClickEventArgs : EventArgs
	{
	}

	public class AlertDialog : Dialog
	{
		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog dialog = new AlertDialog ();
			readonly Context context;

			public Builder (Context context)
			{
				this.context = context;
			}

			public Builder SetMessage (string message) { dialog.Message = message; return this; }
			public Builder SetTitle (string title) { dialog.Title = title; return this; }
			/// <summary>
			/// In this stub the icon and the cancelable flag are ignored, while Android shows the
			/// icon and lets a cancelable dialog close with the back key.
			/// </summary>
			public Builder SetIcon (int iconId) { return this; }
			public Builder SetCancelable (bool cancelable) { return this; }

			public Builder SetPositiveButton (int textId, EventHandler<DialogClickEventArgs> handler)
			{
				dialog.Button = () => handler (dialog, new DialogClickEventArgs ());
				return this;
			}

			public AlertDialog Show ()
			{
				dialog.Show ();
				return dialog;
			}
		}
	}

	[Flags]
	public enum PendingIntentFlags
	{
		UpdateCurrent = 0x08000000,
	}

	public class PendingIntent : Java.Lang.Object
	{
		internal Intent Intent;

		public static PendingIntent GetActivity (Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			// This stub always returns a new object carrying the intent and ignores requestCode
			// and flags. Android returns the existing matching PendingIntent and, with
			// UpdateCurrent, replaces its extras.
			return new PendingIntent { Intent = intent };
		}
	}

	public class Notification : Java.Lang.Object
	{
		public string Title { get; private set; }
		public string Text { get; private set; }
		public PendingIntent ContentIntent { get; private set; }

		public class Builder : Java.Lang.Object
		{
			readonly Notification notification = new Notification ();

			public Builder (Context context) {}
			public Builder SetContentTitle (string title) { notification.Title = title; return this; }
			public Builder SetContentText (string text) { notification.Text = text; return this; }
			/// <summary>
			/// Icon, auto-cancel and sound are dropped in this stub, while Android uses them when
			/// it shows the notification and when it is tapped.
			/// </summary>
			public Builder SetSmallIcon (int icon) { return this; }
			public Builder SetAutoCancel (bool autoCancel) { return this; }
			public Builder SetSound (Android.Net.Uri sound) { return this; }
			public Builder SetContentIntent (PendingIntent intent) { notification.ContentIntent = intent; return this; }
			public Notification Build () { return notification; }
		}
	}

	public class NotificationManager : Java.Lang.Object
	{
		/// <summary>The notifications shown, by id.</summary>
		public readonly SortedDictionary<int, Notification> Shown = new SortedDictionary<int, Notification> ();

		public void Notify (int id, Notification notification)
		{
			lock (Shown)
				Shown [id] = notification;
		}

		public void CancelAll ()
		{
			lock (Shown)
				Shown.Clear ();
		}
	}

	public abstract class Service : Context
	{
	}

	public abstract class IntentService : Service
	{
		protected abstract void OnHandleIntent (Intent intent);

		internal void HandleIntent (Intent intent)
		{
			OnHandleIntent (intent);
		}
	}
}
