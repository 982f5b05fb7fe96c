// Stand-ins for the Gcm.Client package and Rivets (not served). GcmClient.Register makes a registration id
// and delivers the registration callback to the app's receiver, which starts the service; a push is a
// message intent delivered the same way. Rivets' AppLinkUrl gives the incoming URL's query parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Preferences;

namespace Gcm.Client
{
	public static class Constants
	{
		public const string PERMISSION_GCM_INTENTS = "@PACKAGE_NAME@.permission.C2D_MESSAGE";
		public const string INTENT_FROM_GCM_MESSAGE = "com.google.android.c2dm.intent.RECEIVE";
		public const string INTENT_FROM_GCM_REGISTRATION_CALLBACK = "com.google.android.c2dm.intent.REGISTRATION";
		public const string INTENT_FROM_GCM_LIBRARY_RETRY = "com.google.android.gcm.intent.RETRY";
		public const string EXTRA_REGISTRATION_ID = "registration_id";
	}

	public static class GcmClient
	{
		const string PREF_REGISTRATION_ID = "gcm_registration_id";

		/// <summary>
		/// Both checks do nothing here, while Gcm.Client's throw on a device or manifest that
		/// cannot use GCM.
		/// </summary>
		public static void CheckDevice (Context context) {}
		public static void CheckManifest (Context context) {}

		public static string GetRegistrationId (Context context)
		{
			return PreferenceManager.GetDefaultSharedPreferences (context).GetString (PREF_REGISTRATION_ID, "");
		}

		/// <summary>
		/// senderIds are ignored: the id is made here and reused once stored, where Gcm.Client asks
		/// GCM for it.
		/// </summary>
		public static void Register (Context context, params string[] senderIds)
		{
			var id = GetRegistrationId (context);
			if (id == "") {
				id = "APA91b" + Guid.NewGuid ().ToString ("N");
				PreferenceManager.GetDefaultSharedPreferences (context).Edit ().PutString (PREF_REGISTRATION_ID, id).Apply ();
			}
			Deliver (context, new Intent (Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK).PutExtra (Constants.EXTRA_REGISTRATION_ID, id));
		}

		/// <summary>Delivers the intent to the app's receiver whose filter takes its action, off the main thread.</summary>
		public static Task Deliver (Context context, Intent intent)
		{
			var type = Android.Content.Res.Resources.Designer.Assembly.GetTypes ().First (t => typeof (BroadcastReceiver).IsAssignableFrom (t)
				&& t.GetCustomAttributes<IntentFilterAttribute> ().Any (f => f.Actions.Contains (intent.Action)));
			var receiver = (BroadcastReceiver) Activator.CreateInstance (type);
			return Task.Run (() => receiver.OnReceive (context, intent));
		}
	}

	public abstract class GcmBroadcastReceiverBase<TService> : BroadcastReceiver where TService : GcmServiceBase, new()
	{
		public override void OnReceive (Context context, Intent intent)
		{
			new TService ().HandleIntent (intent);
		}
	}

	public abstract class GcmServiceBase : IntentService
	{
		protected GcmServiceBase (params string[] senderIds)
		{
		}

		protected override void OnHandleIntent (Intent intent)
		{
			// Only registration and message actions are handled, so OnUnRegistered and OnError
			// never run; the library also reports errors, unregistrations and retries.
			if (intent.Action == Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK)
				OnRegistered (this, intent.GetStringExtra (Constants.EXTRA_REGISTRATION_ID));
			else if (intent.Action == Constants.INTENT_FROM_GCM_MESSAGE)
				OnMessage (this, intent);
		}

		protected abstract void OnRegistered (Context context, string registrationId);
		protected abstract void OnUnRegistered (Context context, string registrationId);
		protected abstract void OnMessage (Context context, Intent intent);
		protected abstract void OnError (Context context, string errorId);
	}
}

namespace Rivets
{
	public class AppLinkUrl
	{
		public AppLinkUrl (string url, string refererData)
		{
			var query = new Uri (url).Query.TrimStart ('?');
			InputQueryParameters = query.Split (new [] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select (p => p.Split (new [] { '=' }, 2))
				.ToDictionary (p => Uri.UnescapeDataString (p [0]), p => p.Length > 1 ? Uri.UnescapeDataString (p [1].Replace ('+', ' ')) : "");
		}

		public IDictionary<string, string> InputQueryParameters { get; private set; }
	}
}
