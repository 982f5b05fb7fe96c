/*
 * Tests the C# bindings over the notification hub's Java library. A registration made through the
 * bound NotificationHub comes back as a wrapper whose properties read the Java object through JNI.
 * RegistrationType is expected to map onto the Java constants with one managed instance per
 * constant. A TemplateRegistration built directly with raw JNI calls must be readable through its
 * managed type. The static Registrations list on the Java-side NotificationHub shows what the
 * library currently holds.
 */
using System.Linq;
using Android.Content;
using Android.Runtime;
using WindowsAzure.Messaging;
using Xunit;

namespace GaldaLin.TouchApp.Tests
{
	public class BindingTests
	{
		[Fact]
		public void NotificationHubRegistersAndReadsTheRegistrationThroughJni ()
		{
			var hub = new NotificationHub ("testhub", "Endpoint=sb://test.servicebus.windows.net/;SharedAccessKeyName=Listen;SharedAccessKey=k", new Context ());
			var registration = hub.Register ("pns-1", "appId_7", "demo");

			// The returned object is the invoker wrapper, not Registration itself, so every
			// property below is a JNI call on the Java object.
			Assert.Equal ("RegistrationInvoker", registration.GetType ().Name);
			Assert.False (string.IsNullOrEmpty (registration.RegistrationId));
			Assert.Equal ("pns-1", registration.PNSHandle);
			Assert.Equal (new [] { "appId_7", "demo" }, registration.Tags.ToArray ());
			Assert.Equal ("testhub", registration.NotificationHubPath);
			// The URI is built from the endpoint's host, the hub path, a Registrations segment and
			// the new registration id.
			Assert.Equal ("https://test.servicebus.windows.net/testhub/Registrations/" + registration.RegistrationId, registration.URI);
			Assert.True (registration.ExpirationTime.Time > System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds ());
			Assert.Same (Registration.RegistrationType.Gcm, registration.GetRegistrationType ());
			// Repeated lookups of a Java constant must give the same managed object, not a fresh
			// wrapper each time.
			Assert.Same (registration.GetRegistrationType (), registration.GetRegistrationType ());
			Assert.Contains (com.microsoft.windowsazure.messaging.NotificationHub.Registrations, r => r.mRegistrationId == registration.RegistrationId);

			// UnregisterAll removes every registration with this PNS handle from the Java-side
			// list.
			hub.UnregisterAll ("pns-1");
			Assert.DoesNotContain (com.microsoft.windowsazure.messaging.NotificationHub.Registrations, r => r.mPNSHandle == "pns-1");
		}

		[Fact]
		public void RegistrationTypeAnswersTheJavaConstants ()
		{
			Assert.Equal (new [] { "adm", "baidu", "gcm", "unknown" }, Registration.RegistrationType.Values ().Select (v => v.ToString ()));
			Assert.Same (Registration.RegistrationType.Adm, Registration.RegistrationType.ValueOf ("adm"));
			Assert.Same (Registration.RegistrationType.Values () [2], Registration.RegistrationType.Gcm);
			// ValueOf with an unknown name surfaces the Java IllegalArgumentException as a managed
			// exception.
			Assert.Throws<Java.Lang.IllegalArgumentException> (() => Registration.RegistrationType.ValueOf ("apns"));
		}

		[Fact]
		public void TemplateRegistrationMadeOnTheJavaSideIsReadThroughItsInvoker ()
		{
			var cls = JNIEnv.FindClass ("com/microsoft/windowsazure/messaging/TemplateRegistration");
			// The constructor signature takes three strings: the hub path, the template name and
			// the body template, in the order passed below.
			var ctor = JNIEnv.GetMethodID (cls, "<init>", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
			var handle = JNIEnv.NewObject (cls, ctor, new JValue (JNIEnv.NewString ("testhub")), new JValue (JNIEnv.NewString ("greeting")), new JValue (JNIEnv.NewString ("{\"data\":{\"msg\":\"$(message)\"}}")));

			// TransferLocalRef hands the local reference to the wrapper, so the test does not
			// release it itself.
			var template = Java.Lang.Object.GetObject<TemplateRegistration> (handle, JniHandleOwnership.TransferLocalRef);

			Assert.Equal ("greeting", template.TemplateName);
			Assert.Equal ("{\"data\":{\"msg\":\"$(message)\"}}", template.BodyTemplate);
			Assert.Equal ("testhub", template.NotificationHubPath);
		}
	}
}
