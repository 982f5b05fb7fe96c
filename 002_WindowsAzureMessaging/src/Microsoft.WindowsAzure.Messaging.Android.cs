/*
 * Exposes a Java registration class and its nested Java enum to managed code over JNI, so C# can
 * read and write the Java object's fields, call its methods and subclass it. Each accessor
 * resolves the Java class through class_ref, looks up a field or method ID once and caches it in a
 * static IntPtr, calls through JNIEnv on Handle, then turns the returned local reference into a
 * managed value and releases it. In the other direction, each overridable member pairs a cached
 * delegate with a static n_ method that Java calls, which wraps the raw handles and forwards to
 * the managed override.
 */
using System;
using Android.Runtime;
using Java.Interop;
using System.Collections.Generic;

namespace WindowsAzure.Messaging {
    // Metadata.xml XPath class reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration']"
    [global::Android.Runtime.Register("com/microsoft/windowsazure/messaging/Registration", DoNotGenerateAcw=true)]
    public abstract class Registration : Java.Lang.Object {
        /// <summary>
        /// Cache for the Java class reference. It starts as IntPtr.Zero, and FindClass fills it
        /// through the ref argument on first use. It is declared new so that it hides the base
        /// type's own handle, which keeps this class's lookups separate from it.
        /// </summary>
        internal new static IntPtr java_class_handle;
        /// <summary>
        /// Every field and method lookup below starts from this class reference. A later change to
        /// the Java class path string would have to match the path in the Register attribute above,
        /// or the lookups would target a different class.
        /// </summary>
        internal static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/microsoft/windowsazure/messaging/Registration", ref java_class_handle);
            }
        }

        /// <summary>
        /// Wraps an existing Java object rather than creating one. The transfer value tells the
        /// base class whether it takes over the given reference or must make its own.
        /// </summary>
        protected Registration (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        /// <summary>
        /// Holds the JNI field ID for mETag. IntPtr.Zero means it has not been looked up yet, so
        /// the first access of either accessor pays for GetFieldID and later accesses reuse the ID.
        /// </summary>
        static IntPtr mETag_jfieldId;

        [global::Android.Runtime.Register ("mETag")]
        protected string METag {
            get {
                // Both the getter and the setter run this same lazy check, so either one can be
                // the first to use the property.
                if (mETag_jfieldId == IntPtr.Zero)
                    mETag_jfieldId = JNIEnv.GetFieldID (class_ref, "mETag", "Ljava/lang/String;");
                // GetObjectField hands back a new local reference, or a zero handle when the Java
                // field is null.
                IntPtr __v = JNIEnv.GetObjectField (Handle, mETag_jfieldId);
                // TransferLocalRef lets GetString copy the characters into a managed string and
                // then free the local reference, so nothing is left in the JNI local table. A null
                // Java field comes back as a null string.
                return global::Android.Runtime.JNIEnv.GetString (__v, JniHandleOwnership.TransferLocalRef);
            }
            set {
                if (mETag_jfieldId == IntPtr.Zero)
                    mETag_jfieldId = JNIEnv.GetFieldID (class_ref, "mETag", "Ljava/lang/String;");
                // NewString makes a fresh Java string, which counts as a local reference until it
                // is released.
                IntPtr native_value = JNIEnv.NewString ((value));
                // Once SetField stores it, the Java field holds its own reference to the string,
                // so the local one is no longer needed.
                JNIEnv.SetField (Handle, mETag_jfieldId, native_value);
                // Releasing the local reference right away matters because the JNI local reference
                // table is limited, and repeated sets from a long-running native frame would
                // otherwise fill it.
                JNIEnv.DeleteLocalRef (native_value);
            }
        }

        /// <summary>
        /// Caches the field ID for mExpirationTime. The JNI descriptor used with it treats the
        /// field as a java.lang.String, even though the public ExpirationTime getter further down
        /// returns a Date.
        /// </summary>
        static IntPtr mExpirationTime_jfieldId;

        [global::Android.Runtime.Register ("mExpirationTime")]
        protected string MExpirationTime {
            // Follows the same lookup, read and convert-then-free steps as METag, here applied to
            // mExpirationTime.
            get {
                if (mExpirationTime_jfieldId == IntPtr.Zero)
                    mExpirationTime_jfieldId = JNIEnv.GetFieldID (class_ref, "mExpirationTime", "Ljava/lang/String;");
                IntPtr __v = JNIEnv.GetObjectField (Handle, mExpirationTime_jfieldId);
                return global::Android.Runtime.JNIEnv.GetString (__v, JniHandleOwnership.TransferLocalRef);
            }
            set {
                if (mExpirationTime_jfieldId == IntPtr.Zero)
                    mExpirationTime_jfieldId = JNIEnv.GetFieldID (class_ref, "mExpirationTime", "Ljava/lang/String;");
                IntPtr native_value = JNIEnv.NewString ((value));
                JNIEnv.SetField (Handle, mExpirationTime_jfieldId, native_value);
                JNIEnv.DeleteLocalRef (native_value);
            }
        }

        /// <summary>
        /// Caches the field ID for mName, which is read and written as a Java string.
        /// </summary>
        static IntPtr mName_jfieldId;

        [global::Android.Runtime.Register ("mName")]
        protected string MName {
            get {
                if (mName_jfieldId == IntPtr.Zero)
                    mName_jfieldId = JNIEnv.GetFieldID (class_ref, "mName", "Ljava/lang/String;");
                IntPtr __v = JNIEnv.GetObjectField (Handle, mName_jfieldId);
                return global::Android.Runtime.JNIEnv.GetString (__v, JniHandleOwnership.TransferLocalRef);
            }
            set {
                if (mName_jfieldId == IntPtr.Zero)
                    mName_jfieldId = JNIEnv.GetFieldID (class_ref, "mName", "Ljava/lang/String;");
                IntPtr native_value = JNIEnv.NewString ((value));
                JNIEnv.SetField (Handle, mName_jfieldId, native_value);
                JNIEnv.DeleteLocalRef (native_value);
            }
        }

        /// <summary>
        /// Caches the field ID for mNotificationHubPath. This protected field accessor reads the
        /// Java field directly, while the public NotificationHubPath property calls the Java
        /// getter, which a subclass may override.
        /// </summary>
        static IntPtr mNotificationHubPath_jfieldId;

        [global::Android.Runtime.Register ("mNotificationHubPath")]
        protected string MNotificationHubPath {
            get {
                if (mNotificationHubPath_jfieldId == IntPtr.Zero)
                    mNotificationHubPath_jfieldId = JNIEnv.GetFieldID (class_ref, "mNotificationHubPath", "Ljava/lang/String;");
                IntPtr __v = JNIEnv.GetObjectField (Handle, mNotificationHubPath_jfieldId);
                return global::Android.Runtime.JNIEnv.GetString (__v, JniHandleOwnership.TransferLocalRef);
            }
            set {
                if (mNotificationHubPath_jfieldId == IntPtr.Zero)
                    mNotificationHubPath_jfieldId = JNIEnv.GetFieldID (class_ref, "mNotificationHubPath", "Ljava/lang/String;");
                IntPtr native_value = JNIEnv.NewString ((value));
                JNIEnv.SetField (Handle, mNotificationHubPath_jfieldId, native_value);
                JNIEnv.DeleteLocalRef (native_value);
            }
        }

        /// <summary>
        /// Caches the field ID for mPNSHandle. Like the other string fields, writing null through
        /// the setter passes whatever NewString yields for null to SetField.
        /// </summary>
        static IntPtr mPNSHandle_jfieldId;

        [global::Android.Runtime.Register ("mPNSHandle")]
        protected string MPNSHandle {
            get {
                if (mPNSHandle_jfieldId == IntPtr.Zero)
                    mPNSHandle_jfieldId = JNIEnv.GetFieldID (class_ref, "mPNSHandle", "Ljava/lang/String;");
                IntPtr __v = JNIEnv.GetObjectField (Handle, mPNSHandle_jfieldId);
                return global::Android.Runtime.JNIEnv.GetString (__v, JniHandleOwnership.TransferLocalRef);
            }
            set {
                if (mPNSHandle_jfieldId == IntPtr.Zero)
                    mPNSHandle_jfieldId = JNIEnv.GetFieldID (class_ref, "mPNSHandle", "Ljava/lang/String;");
                IntPtr native_value = JNIEnv.NewString ((value));
                JNIEnv.SetField (Handle, mPNSHandle_jfieldId, native_value);
                JNIEnv.DeleteLocalRef (native_value);
            }
        }

        /// <summary>
        /// Caches the field ID for mRegistrationId, the backing field behind the Java getter that
        /// RegistrationId calls.
        /// </summary>
        static IntPtr mRegistrationId_jfieldId;

        [global::Android.Runtime.Register ("mRegistrationId")]
        protected string MRegistrationId {
            get {
                if (mRegistrationId_jfieldId == IntPtr.Zero)
                    mRegistrationId_jfieldId = JNIEnv.GetFieldID (class_ref, "mRegistrationId", "Ljava/lang/String;");
                IntPtr __v = JNIEnv.GetObjectField (Handle, mRegistrationId_jfieldId);
                return global::Android.Runtime.JNIEnv.GetString (__v, JniHandleOwnership.TransferLocalRef);
            }
            set {
                if (mRegistrationId_jfieldId == IntPtr.Zero)
                    mRegistrationId_jfieldId = JNIEnv.GetFieldID (class_ref, "mRegistrationId", "Ljava/lang/String;");
                IntPtr native_value = JNIEnv.NewString ((value));
                JNIEnv.SetField (Handle, mRegistrationId_jfieldId, native_value);
                JNIEnv.DeleteLocalRef (native_value);
            }
        }

        /// <summary>
        /// Caches the field ID for mRegistrationType. Its descriptor names the nested Java enum,
        /// with a $ separating the outer class from the nested one, so this ID cannot be swapped
        /// with a string field's ID.
        /// </summary>
        static IntPtr mRegistrationType_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration']/field[@name='mRegistrationType']"
        [global::Android.Runtime.Register ("mRegistrationType")]
        public Registration.RegistrationType MRegistrationType {
            get {
                if (mRegistrationType_jfieldId == IntPtr.Zero)
                    mRegistrationType_jfieldId = JNIEnv.GetFieldID (class_ref, "mRegistrationType", "Lcom/microsoft/windowsazure/messaging/Registration$RegistrationType;");
                // The raw reference points at one of the Java enum constants. It becomes a
                // RegistrationType wrapper in the next step.
                IntPtr __v = JNIEnv.GetObjectField (Handle, mRegistrationType_jfieldId);
                // GetObject wraps the Java object in a managed RegistrationType and frees the
                // local reference it was handed.
                return global::Java.Lang.Object.GetObject<Registration.RegistrationType> (__v, JniHandleOwnership.TransferLocalRef);
            }
            set {
                if (mRegistrationType_jfieldId == IntPtr.Zero)
                    mRegistrationType_jfieldId = JNIEnv.GetFieldID (class_ref, "mRegistrationType", "Lcom/microsoft/windowsazure/messaging/Registration$RegistrationType;");
                // ToLocalJniHandle takes the Java object behind the managed wrapper and returns a
                // new local reference to it, which the next lines store and then delete.
                IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                JNIEnv.SetField (Handle, mRegistrationType_jfieldId, native_value);
                JNIEnv.DeleteLocalRef (native_value);
            }
        }

        /// <summary>
        /// Caches the field ID for mTags. The descriptor is the raw java.util.List, so the accessor
        /// exposes an untyped IList.
        /// </summary>
        static IntPtr mTags_jfieldId;

        [global::Android.Runtime.Register ("mTags")]
        protected System.Collections.IList MTags {
            get {
                if (mTags_jfieldId == IntPtr.Zero)
                    mTags_jfieldId = JNIEnv.GetFieldID (class_ref, "mTags", "Ljava/util/List;");
                IntPtr __v = JNIEnv.GetObjectField (Handle, mTags_jfieldId);
                // JavaList.FromJniHandle wraps the Java list and takes over the local reference,
                // so there is no explicit DeleteLocalRef in this getter.
                return global::Android.Runtime.JavaList.FromJniHandle (__v, JniHandleOwnership.TransferLocalRef);
            }
            set {
                if (mTags_jfieldId == IntPtr.Zero)
                    mTags_jfieldId = JNIEnv.GetFieldID (class_ref, "mTags", "Ljava/util/List;");
                // JavaList.ToLocalJniHandle produces a Java list handle from the managed value,
                // which is released once the field holds it.
                IntPtr native_value = JavaList.ToLocalJniHandle (value);
                JNIEnv.SetField (Handle, mTags_jfieldId, native_value);
                JNIEnv.DeleteLocalRef (native_value);
            }
        }

        static IntPtr mURI_jfieldId;

        [global::Android.Runtime.Register ("mURI")]
        protected string MURI {
            get {
                if (mURI_jfieldId == IntPtr.Zero)
                    mURI_jfieldId = JNIEnv.GetFieldID (class_ref, "mURI", "Ljava/lang/String;");
                IntPtr __v = JNIEnv.GetObjectField (Handle, mURI_jfieldId);
                return global::Android.Runtime.JNIEnv.GetString (__v, JniHandleOwnership.TransferLocalRef);
            }
            set {
                if (mURI_jfieldId == IntPtr.Zero)
                    mURI_jfieldId = JNIEnv.GetFieldID (class_ref, "mURI", "Ljava/lang/String;");
                IntPtr native_value = JNIEnv.NewString ((value));
                JNIEnv.SetField (Handle, mURI_jfieldId, native_value);
                JNIEnv.DeleteLocalRef (native_value);
            }
        }

        static IntPtr mUpdated_jfieldId;

        [global::Android.Runtime.Register ("mUpdated")]
        protected string MUpdated {
            get {
                if (mUpdated_jfieldId == IntPtr.Zero)
                    mUpdated_jfieldId = JNIEnv.GetFieldID (class_ref, "mUpdated", "Ljava/lang/String;");
                IntPtr __v = JNIEnv.GetObjectField (Handle, mUpdated_jfieldId);
                return global::Android.Runtime.JNIEnv.GetString (__v, JniHandleOwnership.TransferLocalRef);
            }
            set {
                if (mUpdated_jfieldId == IntPtr.Zero)
                    mUpdated_jfieldId = JNIEnv.GetFieldID (class_ref, "mUpdated", "Ljava/lang/String;");
                IntPtr native_value = JNIEnv.NewString ((value));
                JNIEnv.SetField (Handle, mUpdated_jfieldId, native_value);
                JNIEnv.DeleteLocalRef (native_value);
            }
        }

        /// <summary>
        /// The Java class that non-virtual calls target. When GetType() differs from ThresholdType,
        /// the instance members below call the Registration implementation here directly.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        /// <summary>
        /// Compared with GetType() in each instance accessor to choose virtual or non-virtual
        /// dispatch.
        /// </summary>
        protected override global::System.Type ThresholdType {
            get { return typeof (Registration); }
        }

        /// <summary>
        /// Keeps the callback delegate alive for the process. Without a static root, the garbage
        /// collector could reclaim a delegate that Java still calls.
        /// </summary>
        static Delegate cb_getExpirationTime;
#pragma warning disable 0169
        /// <summary>
        /// The connector named in the Register attribute on ExpirationTime. It is called when a
        /// managed subclass's Java side needs the native callback, and it creates the wrapped
        /// delegate only on the first call.
        /// </summary>
        static Delegate GetGetExpirationTimeHandler ()
        {
            if (cb_getExpirationTime == null)
                cb_getExpirationTime = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExpirationTime);
            return cb_getExpirationTime;
        }

        /// <summary>
        /// Entry point Java calls for getExpirationTime on an object with a managed subclass.
        /// Func&lt;IntPtr, IntPtr, IntPtr&gt; matches the JNI shape: the environment, the Java
        /// this, and the returned object handle.
        /// </summary>
        static IntPtr n_GetExpirationTime (IntPtr jnienv, IntPtr native__this)
        {
            // DoNotTransfer is used because the JNI caller still owns native__this; the wrapper
            // only borrows it.
            Registration __this = global::Java.Lang.Object.GetObject<Registration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Calls the managed property, so a C# override runs. The result goes back to Java as a
            // new local reference, which Java releases when the native method returns.
            return JNIEnv.ToLocalJniHandle (__this.ExpirationTime);
        }
#pragma warning restore 0169

        /// <summary>
        /// Caches the method ID for getExpirationTime for the virtual branch below.
        /// </summary>
        static IntPtr id_getExpirationTime;
        public virtual global::Java.Util.Date ExpirationTime {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration']/method[@name='getExpirationTime' and count(parameter)=0]"
            [global::Android.Runtime.Register ("getExpirationTime", "()Ljava/util/Date;", "GetGetExpirationTimeHandler")]
            get {
                // The method ID is looked up against class_ref. Calling it virtually still reaches
                // the most derived Java override.
                if (id_getExpirationTime == IntPtr.Zero)
                    id_getExpirationTime = JNIEnv.GetMethodID (class_ref, "getExpirationTime", "()Ljava/util/Date;");
                // An exact match means the object is not a managed subclass, so a normal virtual
                // Java call is fine. Otherwise a managed subclass may be calling base, and a
                // virtual call would go back through Java into that same override and recurse, so
                // the Java method is called non-virtually on ThresholdClass instead. That branch
                // looks up its method ID on each call.
                if (GetType () == ThresholdType)
                    return global::Java.Lang.Object.GetObject<Java.Util.Date> (JNIEnv.CallObjectMethod  (Handle, id_getExpirationTime), JniHandleOwnership.TransferLocalRef);
                else
                    return global::Java.Lang.Object.GetObject<Java.Util.Date> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExpirationTime", "()Ljava/util/Date;")), JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Roots the delegate that Java uses to reach a managed NotificationHubPath override.
        /// </summary>
        static Delegate cb_getNotificationHubPath;
#pragma warning disable 0169
        static Delegate GetGetNotificationHubPathHandler ()
        {
            if (cb_getNotificationHubPath == null)
                cb_getNotificationHubPath = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetNotificationHubPath);
            return cb_getNotificationHubPath;
        }

        static IntPtr n_GetNotificationHubPath (IntPtr jnienv, IntPtr native__this)
        {
            Registration __this = global::Java.Lang.Object.GetObject<Registration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The managed string returned by the override becomes a new Java string. A null result
            // becomes a null Java reference.
            return JNIEnv.NewString (__this.NotificationHubPath);
        }
#pragma warning restore 0169

        static IntPtr id_getNotificationHubPath;
        public virtual string NotificationHubPath {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration']/method[@name='getNotificationHubPath' and count(parameter)=0]"
            [global::Android.Runtime.Register ("getNotificationHubPath", "()Ljava/lang/String;", "GetGetNotificationHubPathHandler")]
            get {
                if (id_getNotificationHubPath == IntPtr.Zero)
                    id_getNotificationHubPath = JNIEnv.GetMethodID (class_ref, "getNotificationHubPath", "()Ljava/lang/String;");
                // Uses the same virtual or non-virtual choice as ExpirationTime. GetString then
                // frees the returned local reference after copying it.
                if (GetType () == ThresholdType)
                    return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getNotificationHubPath), JniHandleOwnership.TransferLocalRef);
                else
                    return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getNotificationHubPath", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_getPNSHandle;
#pragma warning disable 0169
        static Delegate GetGetPNSHandleHandler ()
        {
            if (cb_getPNSHandle == null)
                cb_getPNSHandle = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPNSHandle);
            return cb_getPNSHandle;
        }

        static IntPtr n_GetPNSHandle (IntPtr jnienv, IntPtr native__this)
        {
            Registration __this = global::Java.Lang.Object.GetObject<Registration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Runs a managed PNSHandle override when Java asks for the value, and returns it to
            // Java as a fresh string reference.
            return JNIEnv.NewString (__this.PNSHandle);
        }
#pragma warning restore 0169

        static IntPtr id_getPNSHandle;
        public virtual string PNSHandle {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration']/method[@name='getPNSHandle' and count(parameter)=0]"
            [global::Android.Runtime.Register ("getPNSHandle", "()Ljava/lang/String;", "GetGetPNSHandleHandler")]
            get {
                if (id_getPNSHandle == IntPtr.Zero)
                    id_getPNSHandle = JNIEnv.GetMethodID (class_ref, "getPNSHandle", "()Ljava/lang/String;");
                if (GetType () == ThresholdType)
                    return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getPNSHandle), JniHandleOwnership.TransferLocalRef);
                else
                    return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPNSHandle", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_getRegistrationId;
#pragma warning disable 0169
        static Delegate GetGetRegistrationIdHandler ()
        {
            if (cb_getRegistrationId == null)
                cb_getRegistrationId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetRegistrationId);
            return cb_getRegistrationId;
        }

        static IntPtr n_GetRegistrationId (IntPtr jnienv, IntPtr native__this)
        {
            Registration __this = global::Java.Lang.Object.GetObject<Registration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Java callers of getRegistrationId land here and get the managed override's value as
            // a new Java string.
            return JNIEnv.NewString (__this.RegistrationId);
        }
#pragma warning restore 0169

        static IntPtr id_getRegistrationId;
        public virtual string RegistrationId {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration']/method[@name='getRegistrationId' and count(parameter)=0]"
            [global::Android.Runtime.Register ("getRegistrationId", "()Ljava/lang/String;", "GetGetRegistrationIdHandler")]
            get {
                if (id_getRegistrationId == IntPtr.Zero)
                    id_getRegistrationId = JNIEnv.GetMethodID (class_ref, "getRegistrationId", "()Ljava/lang/String;");
                if (GetType () == ThresholdType)
                    return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getRegistrationId), JniHandleOwnership.TransferLocalRef);
                else
                    return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getRegistrationId", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Roots the delegate for the abstract SpecificPayloadNodeName, which every concrete
        /// managed subclass must supply.
        /// </summary>
        static Delegate cb_getSpecificPayloadNodeName;
#pragma warning disable 0169
        static Delegate GetGetSpecificPayloadNodeNameHandler ()
        {
            if (cb_getSpecificPayloadNodeName == null)
                cb_getSpecificPayloadNodeName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSpecificPayloadNodeName);
            return cb_getSpecificPayloadNodeName;
        }

        static IntPtr n_GetSpecificPayloadNodeName (IntPtr jnienv, IntPtr native__this)
        {
            Registration __this = global::Java.Lang.Object.GetObject<Registration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // This callback is the only route from Java to the managed value, because the property
            // below has no body calling into Java.
            return JNIEnv.NewString (__this.SpecificPayloadNodeName);
        }
#pragma warning restore 0169

        /// <summary>
        /// Abstract with no Java call behind it. Any Java code that asks a managed subclass for
        /// this node name runs the C# override through the handler above.
        /// </summary>
        protected abstract string SpecificPayloadNodeName {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration']/method[@name='getSpecificPayloadNodeName' and count(parameter)=0]"
            [global::Android.Runtime.Register ("getSpecificPayloadNodeName", "()Ljava/lang/String;", "GetGetSpecificPayloadNodeNameHandler")]
            get;
        }

        /// <summary>
        /// Roots the delegate that lets Java read a managed Tags override.
        /// </summary>
        static Delegate cb_getTags;
#pragma warning disable 0169
        static Delegate GetGetTagsHandler ()
        {
            if (cb_getTags == null)
                cb_getTags = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTags);
            return cb_getTags;
        }

        static IntPtr n_GetTags (IntPtr jnienv, IntPtr native__this)
        {
            Registration __this = global::Java.Lang.Object.GetObject<Registration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // JavaList<string>.ToLocalJniHandle turns the managed list into a Java list handle
            // that can be returned to the Java caller.
            return JavaList<string>.ToLocalJniHandle (__this.Tags);
        }
#pragma warning restore 0169

        /// <summary>
        /// Caches the getTags method ID used by the virtual branch.
        /// </summary>
        static IntPtr id_getTags;
        public virtual global::System.Collections.Generic.IList<string> Tags {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration']/method[@name='getTags' and count(parameter)=0]"
            [global::Android.Runtime.Register ("getTags", "()Ljava/util/List;", "GetGetTagsHandler")]
            get {
                if (id_getTags == IntPtr.Zero)
                    id_getTags = JNIEnv.GetMethodID (class_ref, "getTags", "()Ljava/util/List;");
                // The Java list is wrapped as IList<string> and the local reference is handed to
                // the wrapper. Reads and writes on the result go through JNI to the Java list.
                if (GetType () == ThresholdType)
                    return JavaList<string>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_getTags), JniHandleOwnership.TransferLocalRef);
                else
                    return JavaList<string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getTags", "()Ljava/util/List;")), JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_getURI;
#pragma warning disable 0169
        static Delegate GetGetURIHandler ()
        {
            if (cb_getURI == null)
                cb_getURI = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetURI);
            return cb_getURI;
        }

        static IntPtr n_GetURI (IntPtr jnienv, IntPtr native__this)
        {
            Registration __this = global::Java.Lang.Object.GetObject<Registration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Same callback pattern for URI: the managed value goes to Java as a new string.
            return JNIEnv.NewString (__this.URI);
        }
#pragma warning restore 0169

        static IntPtr id_getURI;
        public virtual string URI {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration']/method[@name='getURI' and count(parameter)=0]"
            [global::Android.Runtime.Register ("getURI", "()Ljava/lang/String;", "GetGetURIHandler")]
            get {
                if (id_getURI == IntPtr.Zero)
                    id_getURI = JNIEnv.GetMethodID (class_ref, "getURI", "()Ljava/lang/String;");
                // A direct Registration call goes straight to getURI, while a managed subclass
                // calling base avoids recursion with a non-virtual call.
                if (GetType () == ThresholdType)
                    return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getURI), JniHandleOwnership.TransferLocalRef);
                else
                    return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getURI", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Roots the delegate for the abstract AppendCustomPayload, so Java can reach a subclass's
        /// implementation.
        /// </summary>
        static Delegate cb_appendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_;
#pragma warning disable 0169
        static Delegate GetAppendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Handler ()
        {
            if (cb_appendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_ == null)
                cb_appendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_AppendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_);
            return cb_appendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_;
        }

        /// <summary>
        /// Action&lt;IntPtr, IntPtr, IntPtr, IntPtr&gt; here is the environment, the Java this, and
        /// one handle for each of the two DOM parameters. There is no return value because the Java
        /// signature ends in V.
        /// </summary>
        static void n_AppendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            Registration __this = global::Java.Lang.Object.GetObject<Registration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The DOM arguments are wrapped without taking ownership, because the JNI frame that
            // called in still owns these references.
            global::Org.W3c.Dom.IDocument p0 = global::Java.Lang.Object.GetObject<global::Org.W3c.Dom.IDocument> (native_p0, JniHandleOwnership.DoNotTransfer);
            global::Org.W3c.Dom.IElement p1 = global::Java.Lang.Object.GetObject<global::Org.W3c.Dom.IElement> (native_p1, JniHandleOwnership.DoNotTransfer);
            __this.AppendCustomPayload (p0, p1);
        }
#pragma warning restore 0169

        /// <summary>
        /// Abstract, so the only way this runs from Java is through the connector named in the
        /// attribute, which means subclasses must implement it.
        /// </summary>
        [global::Android.Runtime.Register ("appendCustomPayload", "(Lorg/w3c/dom/Document;Lorg/w3c/dom/Element;)V", "GetAppendCustomPayload_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Handler")]
        protected abstract void AppendCustomPayload (global::Org.W3c.Dom.IDocument p0, global::Org.W3c.Dom.IElement p1);

        /// <summary>
        /// Roots the delegate for AppendNodeWithValue. The long name is the Java method name plus
        /// its parameter descriptors, with / and ; replaced by _, which keeps overloads apart.
        /// </summary>
        static Delegate cb_appendNodeWithValue_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
        /// <summary>
        /// Builds the wrapped callback for AppendNodeWithValue on first request and returns the
        /// same instance every time after that.
        /// </summary>
        static Delegate GetAppendNodeWithValue_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Ljava_lang_String_Ljava_lang_String_Handler ()
        {
            if (cb_appendNodeWithValue_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Ljava_lang_String_Ljava_lang_String_ == null)
                cb_appendNodeWithValue_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_AppendNodeWithValue_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Ljava_lang_String_Ljava_lang_String_);
            return cb_appendNodeWithValue_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Ljava_lang_String_Ljava_lang_String_;
        }

        /// <summary>
        /// Six IntPtrs: the environment, the Java this, and four parameters. The signature
        /// (Document, Element, String, String)V gives exactly four, so the Action type and this
        /// parameter list must change together if the signature does.
        /// </summary>
        static void n_AppendNodeWithValue_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3)
        {
            Registration __this = global::Java.Lang.Object.GetObject<Registration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Org.W3c.Dom.IDocument p0 = global::Java.Lang.Object.GetObject<global::Org.W3c.Dom.IDocument> (native_p0, JniHandleOwnership.DoNotTransfer);
            global::Org.W3c.Dom.IElement p1 = global::Java.Lang.Object.GetObject<global::Org.W3c.Dom.IElement> (native_p1, JniHandleOwnership.DoNotTransfer);
            // The string arguments are copied into managed strings without freeing the caller's
            // references, which stay owned by the JNI frame.
            string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
            string p3 = JNIEnv.GetString (native_p3, JniHandleOwnership.DoNotTransfer);
            __this.AppendNodeWithValue (p0, p1, p2, p3);
        }
#pragma warning restore 0169

        static IntPtr id_appendNodeWithValue_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Ljava_lang_String_Ljava_lang_String_;
        [global::Android.Runtime.Register ("appendNodeWithValue", "(Lorg/w3c/dom/Document;Lorg/w3c/dom/Element;Ljava/lang/String;Ljava/lang/String;)V", "GetAppendNodeWithValue_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Ljava_lang_String_Ljava_lang_String_Handler")]
        protected virtual void AppendNodeWithValue (global::Org.W3c.Dom.IDocument p0, global::Org.W3c.Dom.IElement p1, string p2, string p3)
        {
            // Caches the method ID for the virtual path. The non-virtual path looks its ID up
            // against ThresholdClass on each call.
            if (id_appendNodeWithValue_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                id_appendNodeWithValue_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "appendNodeWithValue", "(Lorg/w3c/dom/Document;Lorg/w3c/dom/Element;Ljava/lang/String;Ljava/lang/String;)V");
            // Both strings are created before the call and released after it. The DOM arguments
            // need no conversion, since JValue takes their existing Java handles.
            IntPtr native_p2 = JNIEnv.NewString (p2);
            IntPtr native_p3 = JNIEnv.NewString (p3);
            // Same recursion guard as the getters. A managed subclass that overrides this and
            // calls base reaches the Registration Java implementation without going back through
            // its own override.
            if (GetType () == ThresholdType)
                JNIEnv.CallVoidMethod  (Handle, id_appendNodeWithValue_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Ljava_lang_String_Ljava_lang_String_, new JValue (p0), new JValue (p1), new JValue (native_p2), new JValue (native_p3));
            else
                JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "appendNodeWithValue", "(Lorg/w3c/dom/Document;Lorg/w3c/dom/Element;Ljava/lang/String;Ljava/lang/String;)V"), new JValue (p0), new JValue (p1), new JValue (native_p2), new JValue (native_p3));
            // Both local string references are freed after the call has returned.
            JNIEnv.DeleteLocalRef (native_p2);
            JNIEnv.DeleteLocalRef (native_p3);
        }

        /// <summary>
        /// Roots the delegate for AppendTagsNode.
        /// </summary>
        static Delegate cb_appendTagsNode_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_;
#pragma warning disable 0169
        static Delegate GetAppendTagsNode_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Handler ()
        {
            if (cb_appendTagsNode_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_ == null)
                cb_appendTagsNode_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_AppendTagsNode_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_);
            return cb_appendTagsNode_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_;
        }

        /// <summary>
        /// Unwraps the Java this and both DOM handles without taking ownership, then runs the
        /// managed AppendTagsNode, which may be an override.
        /// </summary>
        static void n_AppendTagsNode_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            Registration __this = global::Java.Lang.Object.GetObject<Registration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Org.W3c.Dom.IDocument p0 = global::Java.Lang.Object.GetObject<global::Org.W3c.Dom.IDocument> (native_p0, JniHandleOwnership.DoNotTransfer);
            global::Org.W3c.Dom.IElement p1 = global::Java.Lang.Object.GetObject<global::Org.W3c.Dom.IElement> (native_p1, JniHandleOwnership.DoNotTransfer);
            __this.AppendTagsNode (p0, p1);
        }
#pragma warning restore 0169

        static IntPtr id_appendTagsNode_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_;
        /// <summary>
        /// Unlike AppendNodeWithValue, this method creates no Java strings, so it has no local
        /// references to release afterwards.
        /// </summary>
        [global::Android.Runtime.Register ("appendTagsNode", "(Lorg/w3c/dom/Document;Lorg/w3c/dom/Element;)V", "GetAppendTagsNode_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_Handler")]
        protected virtual void AppendTagsNode (global::Org.W3c.Dom.IDocument p0, global::Org.W3c.Dom.IElement p1)
        {
            if (id_appendTagsNode_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_ == IntPtr.Zero)
                id_appendTagsNode_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_ = JNIEnv.GetMethodID (class_ref, "appendTagsNode", "(Lorg/w3c/dom/Document;Lorg/w3c/dom/Element;)V");
            // Virtual call for a direct Registration object, non-virtual call to the Registration
            // implementation when a managed subclass invokes it.
            if (GetType () == ThresholdType)
                JNIEnv.CallVoidMethod  (Handle, id_appendTagsNode_Lorg_w3c_dom_Document_Lorg_w3c_dom_Element_, new JValue (p0), new JValue (p1));
            else
                JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "appendTagsNode", "(Lorg/w3c/dom/Document;Lorg/w3c/dom/Element;)V"), new JValue (p0), new JValue (p1));
        }

        /// <summary>
        /// Caches the static method ID. Static methods use GetStaticMethodID and are called on the
        /// class rather than on Handle.
        /// </summary>
        static IntPtr id_getNodeValue_Lorg_w3c_dom_Element_Ljava_lang_String_;
        // Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration']/method[@name='getNodeValue' and count(parameter)=2 and parameter[1][@type='org.w3c.dom.Element'] and parameter[2][@type='java.lang.String']]"
        [global::Android.Runtime.Register ("getNodeValue", "(Lorg/w3c/dom/Element;Ljava/lang/String;)Ljava/lang/String;", "")]
        protected static string GetNodeValue (global::Org.W3c.Dom.IElement p0, string p1)
        {
            // As a static method it has no Handle and no ThresholdType check. The call always goes
            // to the Java static on class_ref.
            if (id_getNodeValue_Lorg_w3c_dom_Element_Ljava_lang_String_ == IntPtr.Zero)
                id_getNodeValue_Lorg_w3c_dom_Element_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "getNodeValue", "(Lorg/w3c/dom/Element;Ljava/lang/String;)Ljava/lang/String;");
            IntPtr native_p1 = JNIEnv.NewString (p1);
            // The element is passed by its existing handle and the name as a temporary Java
            // string. The result is copied and its local reference freed before the input string
            // is released.
            string __ret = JNIEnv.GetString (JNIEnv.CallStaticObjectMethod (class_ref, id_getNodeValue_Lorg_w3c_dom_Element_Ljava_lang_String_, new JValue (p0), new JValue (native_p1)), JniHandleOwnership.TransferLocalRef);
            // The local reference for the name string is freed only after the returned value has
            // been converted, so both are valid during the call.
            JNIEnv.DeleteLocalRef (native_p1);
            return __ret;
        }

        /// <summary>
        /// Roots the delegate for GetRegistrationType.
        /// </summary>
        static Delegate cb_getRegistrationType;
#pragma warning disable 0169
        static Delegate GetGetRegistrationTypeHandler ()
        {
            if (cb_getRegistrationType == null)
                cb_getRegistrationType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetRegistrationType);
            return cb_getRegistrationType;
        }

        static IntPtr n_GetRegistrationType (IntPtr jnienv, IntPtr native__this)
        {
            Registration __this = global::Java.Lang.Object.GetObject<Registration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The managed method's result is given to Java as a new local reference to the enum
            // constant's Java object.
            return JNIEnv.ToLocalJniHandle (__this.GetRegistrationType ());
        }
#pragma warning restore 0169

        /// <summary>
        /// Caches the method ID for getRegistrationType. This method is separate from the
        /// MRegistrationType field accessor, which reads the field directly.
        /// </summary>
        static IntPtr id_getRegistrationType;
        // Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration']/method[@name='getRegistrationType' and count(parameter)=0]"
        [global::Android.Runtime.Register ("getRegistrationType", "()Lcom/microsoft/windowsazure/messaging/Registration$RegistrationType;", "GetGetRegistrationTypeHandler")]
        public virtual Registration.RegistrationType GetRegistrationType ()
        {
            if (id_getRegistrationType == IntPtr.Zero)
                id_getRegistrationType = JNIEnv.GetMethodID (class_ref, "getRegistrationType", "()Lcom/microsoft/windowsazure/messaging/Registration$RegistrationType;");
            // The returned Java enum constant becomes a RegistrationType wrapper through
            // GetObject, using the same dispatch choice as the other instance methods.
            if (GetType () == ThresholdType)
                return global::Java.Lang.Object.GetObject<Registration.RegistrationType> (JNIEnv.CallObjectMethod  (Handle, id_getRegistrationType), JniHandleOwnership.TransferLocalRef);
            else
                return global::Java.Lang.Object.GetObject<Registration.RegistrationType> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getRegistrationType", "()Lcom/microsoft/windowsazure/messaging/Registration$RegistrationType;")), JniHandleOwnership.TransferLocalRef);
        }

        /// <summary>
        /// Roots the delegate for the abstract LoadCustomXmlData.
        /// </summary>
        static Delegate cb_loadCustomXmlData_Lorg_w3c_dom_Element_;
#pragma warning disable 0169
        static Delegate GetLoadCustomXmlData_Lorg_w3c_dom_Element_Handler ()
        {
            if (cb_loadCustomXmlData_Lorg_w3c_dom_Element_ == null)
                cb_loadCustomXmlData_Lorg_w3c_dom_Element_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LoadCustomXmlData_Lorg_w3c_dom_Element_);
            return cb_loadCustomXmlData_Lorg_w3c_dom_Element_;
        }

        /// <summary>
        /// Action&lt;IntPtr, IntPtr, IntPtr&gt; is the environment, the Java this, and the single
        /// Element handle from the signature (Lorg/w3c/dom/Element;)V.
        /// </summary>
        static void n_LoadCustomXmlData_Lorg_w3c_dom_Element_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Registration __this = global::Java.Lang.Object.GetObject<Registration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Org.W3c.Dom.IElement p0 = global::Java.Lang.Object.GetObject<global::Org.W3c.Dom.IElement> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.LoadCustomXmlData (p0);
        }
#pragma warning restore 0169

        /// <summary>
        /// Abstract, like AppendCustomPayload, so a concrete managed subclass has to provide it
        /// before Java can call it through the connector.
        /// </summary>
        [global::Android.Runtime.Register ("loadCustomXmlData", "(Lorg/w3c/dom/Element;)V", "GetLoadCustomXmlData_Lorg_w3c_dom_Element_Handler")]
        protected abstract void LoadCustomXmlData (global::Org.W3c.Dom.IElement p0);

        // Metadata.xml XPath class reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration.RegistrationType']"
        [global::Android.Runtime.Register ("com/microsoft/windowsazure/messaging/Registration$RegistrationType", DoNotGenerateAcw=true)]
        public sealed class RegistrationType : global::Java.Lang.Enum {
            /// <summary>
            /// One cached static field ID per enum constant. Each starts at IntPtr.Zero and is
            /// filled the first time its own property is accessed.
            /// </summary>
            static IntPtr adm_jfieldId;
            static IntPtr baidu_jfieldId;
            static IntPtr gcm_jfieldId;
            static IntPtr unknown_jfieldId;
            /// <summary>
            /// This class reference is kept apart from Registration's, and both are declared new to
            /// hide the base types' members. The path uses $ because the Java enum is nested.
            /// </summary>
            internal new static IntPtr java_class_handle;
            internal new static IntPtr class_ref {
                get {
                    return JNIEnv.FindClass ("com/microsoft/windowsazure/messaging/Registration$RegistrationType", ref java_class_handle);
                }
            }

            /// <summary>
            /// Internal, so managed code gets instances only by wrapping existing Java constants
            /// through the properties, ValueOf or Values.
            /// </summary>
            internal RegistrationType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

            // Metadata.xml XPath field reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration.RegistrationType']/field[@name='adm']"
            [global::Android.Runtime.Register ("adm")]
            public static Registration.RegistrationType Adm {
                get {
                    // GetStaticFieldID is used because enum constants are static fields on the
                    // enum class.
                    if (adm_jfieldId == IntPtr.Zero)
                        adm_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "adm", "Lcom/microsoft/windowsazure/messaging/Registration$RegistrationType;");
                    // The value is read from the class, not from an instance, so no Handle is
                    // involved.
                    IntPtr __v = JNIEnv.GetStaticObjectField (class_ref, adm_jfieldId);
                    return global::Java.Lang.Object.GetObject<Registration.RegistrationType> (__v, JniHandleOwnership.TransferLocalRef);
                }
                set {
                    if (adm_jfieldId == IntPtr.Zero)
                        adm_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "adm", "Lcom/microsoft/windowsazure/messaging/Registration$RegistrationType;");
                    // Converts the managed wrapper to a local reference for SetStaticField, then
                    // releases it, following the same pattern as the instance field setters.
                    IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                    // Writes to the static field through the class reference and the cached field
                    // ID.
                    JNIEnv.SetStaticField (class_ref, adm_jfieldId, native_value);
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }

            // Metadata.xml XPath field reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration.RegistrationType']/field[@name='baidu']"
            [global::Android.Runtime.Register ("baidu")]
            public static Registration.RegistrationType Baidu {
                // Baidu follows the same lazy-ID, read-and-wrap steps as Adm, on the baidu static
                // field.
                get {
                    if (baidu_jfieldId == IntPtr.Zero)
                        baidu_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "baidu", "Lcom/microsoft/windowsazure/messaging/Registration$RegistrationType;");
                    IntPtr __v = JNIEnv.GetStaticObjectField (class_ref, baidu_jfieldId);
                    return global::Java.Lang.Object.GetObject<Registration.RegistrationType> (__v, JniHandleOwnership.TransferLocalRef);
                }
                set {
                    if (baidu_jfieldId == IntPtr.Zero)
                        baidu_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "baidu", "Lcom/microsoft/windowsazure/messaging/Registration$RegistrationType;");
                    IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                    JNIEnv.SetStaticField (class_ref, baidu_jfieldId, native_value);
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }

            // Metadata.xml XPath field reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration.RegistrationType']/field[@name='gcm']"
            [global::Android.Runtime.Register ("gcm")]
            public static Registration.RegistrationType Gcm {
                // Gcm reads the gcm static field the same way, with its own cached ID.
                get {
                    if (gcm_jfieldId == IntPtr.Zero)
                        gcm_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "gcm", "Lcom/microsoft/windowsazure/messaging/Registration$RegistrationType;");
                    IntPtr __v = JNIEnv.GetStaticObjectField (class_ref, gcm_jfieldId);
                    return global::Java.Lang.Object.GetObject<Registration.RegistrationType> (__v, JniHandleOwnership.TransferLocalRef);
                }
                set {
                    if (gcm_jfieldId == IntPtr.Zero)
                        gcm_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "gcm", "Lcom/microsoft/windowsazure/messaging/Registration$RegistrationType;");
                    IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                    JNIEnv.SetStaticField (class_ref, gcm_jfieldId, native_value);
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }

            // Metadata.xml XPath field reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration.RegistrationType']/field[@name='unknown']"
            [global::Android.Runtime.Register ("unknown")]
            public static Registration.RegistrationType Unknown {
                // Unknown wraps the unknown static field. Each of the four properties caches its
                // field ID separately, so reading one does not look up the others.
                get {
                    if (unknown_jfieldId == IntPtr.Zero)
                        unknown_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "unknown", "Lcom/microsoft/windowsazure/messaging/Registration$RegistrationType;");
                    IntPtr __v = JNIEnv.GetStaticObjectField (class_ref, unknown_jfieldId);
                    return global::Java.Lang.Object.GetObject<Registration.RegistrationType> (__v, JniHandleOwnership.TransferLocalRef);
                }
                set {
                    if (unknown_jfieldId == IntPtr.Zero)
                        unknown_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "unknown", "Lcom/microsoft/windowsazure/messaging/Registration$RegistrationType;");
                    IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                    JNIEnv.SetStaticField (class_ref, unknown_jfieldId, native_value);
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }

            /// <summary>
            /// Points dispatch decisions at the enum's own Java class instead of Registration.
            /// </summary>
            protected override IntPtr ThresholdClass {
                get { return class_ref; }
            }

            /// <summary>
            /// RegistrationType is sealed, so GetType() on any of its instances equals this value.
            /// </summary>
            protected override global::System.Type ThresholdType {
                get { return typeof (RegistrationType); }
            }

            /// <summary>
            /// Caches the method ID for the enum's static valueOf.
            /// </summary>
            static IntPtr id_valueOf_Ljava_lang_String_;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration.RegistrationType']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
            [global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/microsoft/windowsazure/messaging/Registration$RegistrationType;", "")]
            public static Registration.RegistrationType ValueOf (string p0)
            {
                // The lookup runs once, and later calls reuse the cached ID.
                if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
                    id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/microsoft/windowsazure/messaging/Registration$RegistrationType;");
                // The name is copied into a temporary Java string. Java's enum valueOf matches
                // names exactly and throws for a name that matches no constant, so a name
                // differing only in case, such as "Gcm" against "gcm", fails.
                IntPtr native_p0 = JNIEnv.NewString (p0);
                // The returned constant is wrapped before the temporary string is freed. If the
                // Java method throws, the call surfaces the Java exception instead of returning.
                Registration.RegistrationType __ret = global::Java.Lang.Object.GetObject<Registration.RegistrationType> (JNIEnv.CallStaticObjectMethod (class_ref, id_valueOf_Ljava_lang_String_, new JValue (native_p0)), JniHandleOwnership.TransferLocalRef);
                JNIEnv.DeleteLocalRef (native_p0);
                return __ret;
            }

            /// <summary>
            /// Caches the method ID for the enum's static values.
            /// </summary>
            static IntPtr id_values;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.microsoft.windowsazure.messaging']/class[@name='Registration.RegistrationType']/method[@name='values' and count(parameter)=0]"
            [global::Android.Runtime.Register ("values", "()[Lcom/microsoft/windowsazure/messaging/Registration$RegistrationType;", "")]
            public static Registration.RegistrationType[] Values ()
            {
                if (id_values == IntPtr.Zero)
                    id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/microsoft/windowsazure/messaging/Registration$RegistrationType;");
                // GetArray copies the returned Java array into a managed array whose elements are
                // RegistrationType wrappers, one per constant in Java declaration order, and then
                // frees the array's local reference.
                return (Registration.RegistrationType[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (Registration.RegistrationType));
            }

        }
    }
}
