/*
 * Lets .NET code call the Java NotificationHub class through JNI. The Java class handle and each
 * method id are looked up once, on first use, and cached in static fields. Every call turns its
 * string arguments into Java local references, makes the call on this object's Handle, and deletes
 * those references afterwards; objects that come back are wrapped with GetObject. GcmService
 * builds one from the hub path, the connection string and a Context, then calls UnregisterAll
 * before Register.
 */
using System;
using Android.Runtime;

namespace WindowsAzure.Messaging
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='NotificationHub']"
	[Register ("com/microsoft/windowsazure/messaging/NotificationHub", DoNotGenerateAcw=true)]
	public class NotificationHub : global::Java.Lang.Object {
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// FindClass fills java_class_handle through the ref on the first call and reuses
				// that handle after that.
				return JNIEnv.FindClass ("com/microsoft/windowsazure/messaging/NotificationHub", ref java_class_handle);
			}
		}

		/// <summary>
		/// These tell the base class which Java class and which .NET type this wrapper binds.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (NotificationHub); }
		}

		/// <summary>
		/// Wraps a Java object that already exists, as GetObject does for returned objects.
		/// </summary>
		protected NotificationHub (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor_Ljava_lang_String_Ljava_lang_String_Landroid_content_Context_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='NotificationHub']/constructor[@name='NotificationHub' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='android.content.Context']]"
		[Register (".ctor", "(Ljava/lang/String;Ljava/lang/String;Landroid/content/Context;)V", "")]
		public unsafe NotificationHub (string p0, string p1, global::Android.Content.Context p2) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set before the body runs means a Java object already
			// exists, so no new one is created.
			if (Handle != IntPtr.Zero)
				return;

			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			if (id_ctor_Ljava_lang_String_Ljava_lang_String_Landroid_content_Context_ == IntPtr.Zero)
				id_ctor_Ljava_lang_String_Ljava_lang_String_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/String;Ljava/lang/String;Landroid/content/Context;)V");
			// The new object's local reference is handed over with TransferLocalRef, so this
			// wrapper owns it. The two strings are local references made only for this call and
			// are deleted once it returns.
			SetHandle (JNIEnv.NewObject (class_ref, id_ctor_Ljava_lang_String_Ljava_lang_String_Landroid_content_Context_, new JValue (native_p0), new JValue (native_p1), new JValue (p2)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		static IntPtr id_register_Ljava_lang_String_arrayLjava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='NotificationHub']/method[@name='register' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String...']]"
		[Register ("register", "(Ljava/lang/String;[Ljava/lang/String;)Lcom/microsoft/windowsazure/messaging/NativeRegistration;", "")]
		public virtual unsafe global::WindowsAzure.Messaging.Registration Register (string p0, params string[] p1)
		{
			if (id_register_Ljava_lang_String_arrayLjava_lang_String_ == IntPtr.Zero)
				id_register_Ljava_lang_String_arrayLjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "register", "(Ljava/lang/String;[Ljava/lang/String;)Lcom/microsoft/windowsazure/messaging/NativeRegistration;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// p1 is copied into a Java String array; in the call from GcmService it holds the
			// single appId_ tag.
			IntPtr native_p1 = JNIEnv.NewArray (p1);
			// The answer is a NativeRegistration, which has no .NET binding of its own: it comes back
			// through RegistrationInvoker.
			global::WindowsAzure.Messaging.Registration __ret = global::Java.Lang.Object.GetObject<global::WindowsAzure.Messaging.Registration> (JNIEnv.CallObjectMethod (Handle, id_register_Ljava_lang_String_arrayLjava_lang_String_, new JValue (native_p0), new JValue (native_p1)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}

		static IntPtr id_unregisterAll_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='NotificationHub']/method[@name='unregisterAll' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("unregisterAll", "(Ljava/lang/String;)V", "")]
		public virtual unsafe void UnregisterAll (string p0)
		{
			if (id_unregisterAll_Ljava_lang_String_ == IntPtr.Zero)
				id_unregisterAll_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "unregisterAll", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// In the only shown caller, p0 is the GCM registration id.
			JNIEnv.CallVoidMethod (Handle, id_unregisterAll_Ljava_lang_String_, new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}
}
