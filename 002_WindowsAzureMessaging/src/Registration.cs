/*
 * Exposes Java registration objects to C# through JNI. Registration and TemplateRegistration are
 * abstract, so a Java object of unknown concrete type is wrapped in an invoker subclass; the
 * invoker forwards each abstract member to Java by a method ID that is looked up once and cached
 * in a static field. TemplateRegistration also works in the other direction. Its handler getters
 * give Java callback delegates, which route Java calls into managed overrides. Its outgoing calls
 * check ThresholdType to choose between a virtual call and a non-virtual call.
 */
using System;
using Android.Runtime;

namespace WindowsAzure.Messaging
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration']"
	[Register ("com/microsoft/windowsazure/messaging/Registration", DoNotGenerateAcw=true)]
	internal class RegistrationInvoker : global::WindowsAzure.Messaging.Registration {

		/// <summary>
		/// Wraps an existing Java reference; transfer decides whether this wrapper takes over and
		/// later releases the JNI reference or leaves it with the caller.
		/// </summary>
		public RegistrationInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Reporting the invoker's own type keeps the threshold comparison in base-class members
		/// true for invoker instances, so those members use plain virtual Java calls.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (RegistrationInvoker); }
		}

		/// <summary>
		/// JNI method ID, zero until first use; once resolved it stays valid for the life of the
		/// class, so later calls skip the lookup.
		/// </summary>
		static IntPtr id_getSpecificPayloadNodeName;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration']/method[@name='getSpecificPayloadNodeName' and count(parameter)=0]"
		[Register ("getSpecificPayloadNodeName", "()Ljava/lang/String;", "GetGetSpecificPayloadNodeNameHandler")]
		protected override unsafe global::System.String SpecificPayloadNodeName {
			get {
				// Lazy resolution by name and signature uses the class_ref inherited from the base
				// wrapper; a zero check means a race between threads only repeats the same lookup.
				if (id_getSpecificPayloadNodeName == IntPtr.Zero)
					id_getSpecificPayloadNodeName = JNIEnv.GetMethodID (class_ref, "getSpecificPayloadNodeName", "()Ljava/lang/String;");
				// CallObjectMethod returns a local reference to a java.lang.String;
				// TransferLocalRef lets GetString convert it and free that reference, so no local
				// reference leaks per call.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getSpecificPayloadNodeName), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached ID for the Java method with descriptor (Document, Element) returning void,
		/// resolved on first call.
		/// </summary>
		static IntPtr id_appendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration']/method[@name='appendCustomPayload' and count(parameter)=2 and parameter[1][@type='org.w3c.dom.Document'] and parameter[2][@type='org.w3c.dom.Element']]"
		[Register ("appendCustomPayload", "(Lorg/w3c/dom/Document;Lorg/w3c/dom/Element;)V", "GetAppendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Handler")]
		protected override unsafe void AppendCustomPayload (global::Org.W3c.Dom.IDocument p0, global::Org.W3c.Dom.IElement p1)
		{
			if (id_appendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_ == IntPtr.Zero)
				id_appendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_ = JNIEnv.GetMethodID (class_ref, "appendCustomPayload", "(Lorg/w3c/dom/Document;Lorg/w3c/dom/Element;)V");
			// Each JValue wraps the argument's Java handle, so both DOM objects must be
			// Java-backed wrappers.
			JNIEnv.CallVoidMethod  (Handle, id_appendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_, new JValue (p0), new JValue (p1));
		}

		/// <summary>
		/// Cached ID for loadCustomXmlData(Element), filled in on first call.
		/// </summary>
		static IntPtr id_loadCustomXmlData_Lorg_w3c_dom_Element_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration']/method[@name='loadCustomXmlData' and count(parameter)=1 and parameter[1][@type='org.w3c.dom.Element']]"
		[Register ("loadCustomXmlData", "(Lorg/w3c/dom/Element;)V", "GetLoadCustomXmlData_Lorg_w3c_dom_Element_Handler")]
		protected override unsafe void LoadCustomXmlData (global::Org.W3c.Dom.IElement p0)
		{
			if (id_loadCustomXmlData_Lorg_w3c_dom_Element_ == IntPtr.Zero)
				id_loadCustomXmlData_Lorg_w3c_dom_Element_ = JNIEnv.GetMethodID (class_ref, "loadCustomXmlData", "(Lorg/w3c/dom/Element;)V");
			JNIEnv.CallVoidMethod  (Handle, id_loadCustomXmlData_Lorg_w3c_dom_Element_, new JValue (p0));
		}

	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='TemplateRegistration']"
	[Register ("com/microsoft/windowsazure/messaging/TemplateRegistration", DoNotGenerateAcw=true)]
	public abstract class TemplateRegistration : global::WindowsAzure.Messaging.Registration {
		/// <summary>
		/// Cache slot for the Java class; FindClass fills it through the ref parameter on first
		/// access and returns the stored class afterwards.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/microsoft/windowsazure/messaging/TemplateRegistration", ref java_class_handle);
			}
		}

		/// <summary>
		/// The Java class whose implementations non-virtual calls target when a managed subclass is
		/// the receiver.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (TemplateRegistration); }
		}

		/// <summary>
		/// Protected because the type is abstract; instances come only from subclasses or from
		/// TemplateRegistrationInvoker when Java hands over a reference.
		/// </summary>
		protected TemplateRegistration (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_getBodyTemplate;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='TemplateRegistration']/method[@name='getBodyTemplate' and count(parameter)=0]"
		[Register ("getBodyTemplate", "()Ljava/lang/String;", "GetGetBodyTemplateHandler")]
		public virtual unsafe string BodyTemplate {
			get {
				if (id_getBodyTemplate == IntPtr.Zero)
					id_getBodyTemplate = JNIEnv.GetMethodID (class_ref, "getBodyTemplate", "()Ljava/lang/String;");
				// When the runtime type is the threshold type, such as the invoker, a virtual Java
				// call is correct. A managed subclass that overrides this property and calls base
				// would otherwise have Java dispatch back into its own override and recurse, so
				// that case calls TemplateRegistration's Java method non-virtually. That branch
				// resolves the method ID on every call instead of using the cache.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getBodyTemplate), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getBodyTemplate", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached ID for getTemplateName, resolved like id_getBodyTemplate.
		/// </summary>
		static IntPtr id_getTemplateName;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='TemplateRegistration']/method[@name='getTemplateName' and count(parameter)=0]"
		[Register ("getTemplateName", "()Ljava/lang/String;", "GetGetTemplateNameHandler")]
		public virtual unsafe string TemplateName {
			get {
				if (id_getTemplateName == IntPtr.Zero)
					id_getTemplateName = JNIEnv.GetMethodID (class_ref, "getTemplateName", "()Ljava/lang/String;");
				// Same dispatch choice as BodyTemplate: virtual for the threshold type,
				// non-virtual against ThresholdClass for managed subclasses.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getTemplateName), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getTemplateName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate is created once and kept in a static so it is not collected while Java may
		/// still call through it.
		/// </summary>
		static Delegate cb_getBodyTemplate;
		static Delegate GetGetBodyTemplateHandler ()
		{
			// The first request builds the delegate around n_GetBodyTemplate; later requests
			// return the same instance.
			if (cb_getBodyTemplate == null)
				cb_getBodyTemplate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetBodyTemplate);
			return cb_getBodyTemplate;
		}

		/// <summary>
		/// Entry point Java calls for getBodyTemplate on an object backed by a managed subclass; it
		/// returns a Java string handle.
		/// </summary>
		static IntPtr n_GetBodyTemplate (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer makes the wrapper borrow native__this, because the reference belongs
			// to the calling JNI frame.
			global::WindowsAzure.Messaging.TemplateRegistration __this = global::Java.Lang.Object.GetObject<global::WindowsAzure.Messaging.TemplateRegistration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Calls the managed property, which may be an override. The result becomes a new Java
			// string that is handed back to Java as the return value.
			return JNIEnv.NewString (__this.BodyTemplate);
		}

		static Delegate cb_getTemplateName;
		static Delegate GetGetTemplateNameHandler ()
		{
			if (cb_getTemplateName == null)
				cb_getTemplateName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTemplateName);
			return cb_getTemplateName;
		}

		static IntPtr n_GetTemplateName (IntPtr jnienv, IntPtr native__this)
		{
			global::WindowsAzure.Messaging.TemplateRegistration __this = global::Java.Lang.Object.GetObject<global::WindowsAzure.Messaging.TemplateRegistration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.TemplateName);
		}

		/// <summary>
		/// Separate from RegistrationInvoker's field of the same name, because each class resolves
		/// the ID against its own class reference.
		/// </summary>
		static IntPtr id_appendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='TemplateRegistration']/method[@name='appendCustomPayload' and count(parameter)=2 and parameter[1][@type='org.w3c.dom.Document'] and parameter[2][@type='org.w3c.dom.Element']]"
		[Register ("appendCustomPayload", "(Lorg/w3c/dom/Document;Lorg/w3c/dom/Element;)V", "GetAppendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Handler")]
		protected override unsafe void AppendCustomPayload (global::Org.W3c.Dom.IDocument p0, global::Org.W3c.Dom.IElement p1)
		{
			if (id_appendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_ == IntPtr.Zero)
				id_appendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_ = JNIEnv.GetMethodID (class_ref, "appendCustomPayload", "(Lorg/w3c/dom/Document;Lorg/w3c/dom/Element;)V");
			// Virtual versus non-virtual dispatch as in BodyTemplate; both branches pass the same
			// two DOM arguments.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_appendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_, new JValue (p0), new JValue (p1));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "appendCustomPayload", "(Lorg/w3c/dom/Document;Lorg/w3c/dom/Element;)V"), new JValue (p0), new JValue (p1));
		}

		/// <summary>
		/// Cached callback delegate for appendCustomPayload, taking the JNI env, receiver and two
		/// object handles.
		/// </summary>
		static Delegate cb_appendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_;
		static Delegate GetAppendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Handler ()
		{
			if (cb_appendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_ == null)
				cb_appendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_AppendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_);
			return cb_appendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_;
		}

		/// <summary>
		/// Java-to-managed bridge: it unwraps the receiver and both DOM handles, then invokes the
		/// possibly overridden managed method.
		/// </summary>
		static void n_AppendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::WindowsAzure.Messaging.TemplateRegistration __this = global::Java.Lang.Object.GetObject<global::WindowsAzure.Messaging.TemplateRegistration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The arguments are borrowed with DoNotTransfer like the receiver; GetObject may reuse
			// an existing wrapper for the same Java object.
			global::Org.W3c.Dom.IDocument p0 = global::Java.Lang.Object.GetObject<global::Org.W3c.Dom.IDocument> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Org.W3c.Dom.IElement p1 = global::Java.Lang.Object.GetObject<global::Org.W3c.Dom.IElement> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.AppendCustomPayload (p0, p1);
		}

		/// <summary>
		/// Cached ID for TemplateRegistration's loadCustomXmlData, filled in on first call.
		/// </summary>
		static IntPtr id_loadCustomXmlData_Lorg_w3c_dom_Element_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='TemplateRegistration']/method[@name='loadCustomXmlData' and count(parameter)=1 and parameter[1][@type='org.w3c.dom.Element']]"
		[Register ("loadCustomXmlData", "(Lorg/w3c/dom/Element;)V", "GetLoadCustomXmlData_Lorg_w3c_dom_Element_Handler")]
		protected override unsafe void LoadCustomXmlData (global::Org.W3c.Dom.IElement p0)
		{
			if (id_loadCustomXmlData_Lorg_w3c_dom_Element_ == IntPtr.Zero)
				id_loadCustomXmlData_Lorg_w3c_dom_Element_ = JNIEnv.GetMethodID (class_ref, "loadCustomXmlData", "(Lorg/w3c/dom/Element;)V");
			// Dispatch choice as above, so a managed override that calls base reaches the Java
			// implementation instead of itself.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_loadCustomXmlData_Lorg_w3c_dom_Element_, new JValue (p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadCustomXmlData", "(Lorg/w3c/dom/Element;)V"), new JValue (p0));
		}

		/// <summary>
		/// Cached callback delegate for loadCustomXmlData: env, receiver and one element handle.
		/// </summary>
		static Delegate cb_loadCustomXmlData_Lorg_w3c_dom_Element_;
		static Delegate GetLoadCustomXmlData_Lorg_w3c_dom_Element_Handler ()
		{
			if (cb_loadCustomXmlData_Lorg_w3c_dom_Element_ == null)
				cb_loadCustomXmlData_Lorg_w3c_dom_Element_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LoadCustomXmlData_Lorg_w3c_dom_Element_);
			return cb_loadCustomXmlData_Lorg_w3c_dom_Element_;
		}

		/// <summary>
		/// Java-to-managed bridge for loadCustomXmlData. It unwraps the receiver and element
		/// without taking ownership, then calls the managed override.
		/// </summary>
		static void n_LoadCustomXmlData_Lorg_w3c_dom_Element_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::WindowsAzure.Messaging.TemplateRegistration __this = global::Java.Lang.Object.GetObject<global::WindowsAzure.Messaging.TemplateRegistration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Org.W3c.Dom.IElement p0 = global::Java.Lang.Object.GetObject<global::Org.W3c.Dom.IElement> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.LoadCustomXmlData (p0);
		}

	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='TemplateRegistration']"
	[Register ("com/microsoft/windowsazure/messaging/TemplateRegistration", DoNotGenerateAcw=true)]
	internal class TemplateRegistrationInvoker : global::WindowsAzure.Messaging.TemplateRegistration {

		/// <summary>
		/// Built by the runtime when Java returns a TemplateRegistration whose concrete type has no
		/// managed class.
		/// </summary>
		public TemplateRegistrationInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Matches GetType() for this wrapper, so the inherited TemplateRegistration members take
		/// their virtual-call branch.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (TemplateRegistrationInvoker); }
		}

		static IntPtr id_getSpecificPayloadNodeName;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='TemplateRegistration']/method[@name='getSpecificPayloadNodeName' and count(parameter)=0]"
		[Register ("getSpecificPayloadNodeName", "()Ljava/lang/String;", "GetGetSpecificPayloadNodeNameHandler")]
		protected override unsafe global::System.String SpecificPayloadNodeName {
			get {
				// Fills in its own cached ID, separate from RegistrationInvoker's, using the
				// TemplateRegistration class reference.
				if (id_getSpecificPayloadNodeName == IntPtr.Zero)
					id_getSpecificPayloadNodeName = JNIEnv.GetMethodID (class_ref, "getSpecificPayloadNodeName", "()Ljava/lang/String;");
				// No threshold check here: the invoker is the concrete wrapper, so a virtual call
				// reaches the Java object's real implementation.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getSpecificPayloadNodeName), JniHandleOwnership.TransferLocalRef);
			}
		}

	}

}
