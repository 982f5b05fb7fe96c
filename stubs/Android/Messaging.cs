// Java side of the messaging library (com/microsoft/windowsazure/messaging), reached through the JNI
// stand-in by the 002 binding. NotificationHub is the plain stand-in of the Azure hub: it keeps the
// device's registrations in memory and answers each with a new registration id.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace com.microsoft.windowsazure.messaging
{
	public abstract class Registration
	{
		public string mETag, mExpirationTime, mName, mNotificationHubPath, mPNSHandle, mRegistrationId, mURI, mUpdated;
		public ArrayList mTags = new ArrayList ();
		public RegistrationType mRegistrationType = RegistrationType.unknown;

		public java.util.Date getExpirationTime ()
		{
			return mExpirationTime == null ? null : new java.util.Date (DateTimeOffset.Parse (mExpirationTime).ToUnixTimeMilliseconds ());
		}

		public string getNotificationHubPath () { return mNotificationHubPath; }
		public string getPNSHandle () { return mPNSHandle; }
		public string getRegistrationId () { return mRegistrationId; }
		public string getURI () { return mURI; }
		public ArrayList getTags () { return mTags; }
		public RegistrationType getRegistrationType () { return mRegistrationType; }
		public abstract string getSpecificPayloadNodeName ();

		public sealed class RegistrationType
		{
			public static RegistrationType adm = new RegistrationType ("adm"), baidu = new RegistrationType ("baidu"),
				gcm = new RegistrationType ("gcm"), unknown = new RegistrationType ("unknown");

			readonly string name;

			RegistrationType (string name)
			{
				this.name = name;
			}

			public static RegistrationType[] values ()
			{
				return new [] { adm, baidu, gcm, unknown };
			}

			public static RegistrationType valueOf (string name)
			{
				var value = values ().FirstOrDefault (v => v.name == name);
				if (value == null)
					throw new Java.Lang.IllegalArgumentException ("No enum constant RegistrationType." + name);
				return value;
			}

			public override string ToString ()
			{
				return name;
			}
		}
	}

	public class NativeRegistration : Registration
	{
		public override string getSpecificPayloadNodeName () { return "GcmRegistrationDescription"; }
	}

	public class TemplateRegistration : Registration
	{
		public string mBodyTemplate;

		public TemplateRegistration (string notificationHubPath, string templateName, string bodyTemplate)
		{
			mNotificationHubPath = notificationHubPath;
			mName = templateName;
			mBodyTemplate = bodyTemplate;
			mRegistrationType = RegistrationType.gcm;
		}

		public string getTemplateName () { return mName; }
		public string getBodyTemplate () { return mBodyTemplate; }
		public override string getSpecificPayloadNodeName () { return "GcmTemplateRegistrationDescription"; }
	}

	public class NotificationHub
	{
		/// <summary>Every registration the hub holds, for the device and tests to read.</summary>
		public static readonly List<Registration> Registrations = new List<Registration> ();

		readonly string path, endpoint;

		/// <summary>
		/// The context is ignored; the library uses it for the preferences where it stores the
		/// device's registrations.
		/// </summary>
		public NotificationHub (string notificationHubPath, string connectionString, Android.Content.Context context)
		{
			path = notificationHubPath;
			endpoint = connectionString.Split (';').Select (p => p.Split (new [] { '=' }, 2))
				.Where (p => p [0] == "Endpoint").Select (p => p [1].Replace ("sb://", "https://")).FirstOrDefault () ?? "https://localhost/";
		}

		/// <summary>
		/// Each call adds a new registration with a fresh id and contacts no server, where the
		/// library sends it to the hub and updates the registration it already stored for the
		/// device instead of making another.
		/// </summary>
		public NativeRegistration register (string pnsHandle, string[] tags)
		{
			var id = Guid.NewGuid ().ToString ("N");
			var registration = new NativeRegistration {
				mRegistrationId = id,
				mPNSHandle = pnsHandle,
				mTags = new ArrayList (tags ?? new string [0]),
				mNotificationHubPath = path,
				mURI = endpoint.TrimEnd ('/') + "/" + path + "/Registrations/" + id,
				mETag = "1",
				mExpirationTime = DateTimeOffset.UtcNow.AddDays (90).ToString ("o"),
				mUpdated = DateTimeOffset.UtcNow.ToString ("o"),
				mRegistrationType = Registration.RegistrationType.gcm,
			};
			lock (Registrations)
				Registrations.Add (registration);
			return registration;
		}

		public void unregisterAll (string pnsHandle)
		{
			lock (Registrations)
				Registrations.RemoveAll (r => r.mPNSHandle == pnsHandle && r.mNotificationHubPath == path);
		}
	}
}
