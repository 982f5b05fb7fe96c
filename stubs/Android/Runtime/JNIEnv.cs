// Stand-in for Xamarin.Android's JNI runtime (Android.Runtime). No JVM runs here: the "Java side" is a
// set of C# classes whose namespaces are the Java packages (com.microsoft.windowsazure.messaging, java.util),
// kept in a handle table. Class, field and method ids are found by name and signature on those classes,
// and calls go to the Java-side class's method of that name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
	}

	public interface IJavaObject : Java.Interop.IJavaPeerable
	{
		IntPtr Handle { get; }
	}

	/// <summary>
	/// Only a handle is held; the library's JValue also carries primitives, so here every argument
	/// is an object in the handle table.
	/// </summary>
	public struct JValue
	{
		internal readonly IntPtr handle;

		public JValue (IntPtr handle)
		{
			this.handle = handle;
		}

		public JValue (IJavaObject value)
			: this (value == null ? IntPtr.Zero : value.Handle)
		{
		}
	}

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Constructor)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name)
		{
			Name = name;
		}

		/// <summary>
		/// signature and connector are dropped; the library keeps them as the attribute's Signature
		/// and Connector.
		/// </summary>
		public RegisterAttribute (string name, string signature, string connector)
			: this (name)
		{
		}

		public string Name { get; private set; }

		public bool DoNotGenerateAcw { get; set; }
	}

	[AttributeUsage (AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers { get; set; }
	}

	public static class JNINativeWrapper
	{
		/// <summary>
		/// Returns the delegate unchanged; the library wraps it so exceptions thrown across the JNI
		/// boundary are caught and reported.
		/// </summary>
		public static Delegate CreateDelegate (Delegate dlg)
		{
			return dlg;
		}
	}

	public static class JNIEnv
	{
		static readonly object gate = new object ();
		static readonly Dictionary<IntPtr, object> refs = new Dictionary<IntPtr, object> ();
		static readonly ConditionalWeakTable<object, IJavaObject> peers = new ConditionalWeakTable<object, IJavaObject> ();
		static long lastHandle;

		/// <summary>A new reference to a Java-side object (zero for null).</summary>
		internal static IntPtr NewRef (object value)
		{
			if (value == null)
				return IntPtr.Zero;
			lock (gate) {
				var handle = new IntPtr (++lastHandle);
				refs [handle] = value;
				return handle;
			}
		}

		/// <summary>The Java-side object that a handle refers to.</summary>
		internal static object Get (IntPtr handle)
		{
			if (handle == IntPtr.Zero)
				return null;
			lock (gate) {
				object value;
				if (!refs.TryGetValue (handle, out value))
					throw new ArgumentException ("Invalid JNI handle " + handle);
				return value;
			}
		}

		internal static void Release (IntPtr handle, JniHandleOwnership transfer)
		{
			if (transfer != JniHandleOwnership.DoNotTransfer)
				DeleteLocalRef (handle);
		}

		internal static IJavaObject PeerOf (object javaObject)
		{
			IJavaObject peer;
			return javaObject != null && peers.TryGetValue (javaObject, out peer) ? peer : null;
		}

		internal static void SetPeer (object javaObject, IJavaObject peer)
		{
			peers.AddOrUpdate (javaObject, peer);
		}

		public static void DeleteLocalRef (IntPtr handle)
		{
			lock (gate)
				refs.Remove (handle);
		}

		/// <summary>
		/// A global reference is just another table entry, so DeleteGlobalRef and DeleteLocalRef do
		/// the same.
		/// </summary>
		public static IntPtr NewGlobalRef (IntPtr handle)
		{
			return NewRef (Get (handle));
		}

		public static void DeleteGlobalRef (IntPtr handle)
		{
			DeleteLocalRef (handle);
		}

		public static IntPtr FindClass (string classname)
		{
			// Names resolve to types of this assembly: java/util/Date becomes java.util.Date and a
			// nested A$B becomes A+B.
			var type = typeof (JNIEnv).Assembly.GetType (classname.Replace ('/', '.').Replace ('$', '+'));
			if (type == null)
				throw new Java.Lang.ClassNotFoundException (classname);
			return NewRef (type);
		}

		public static IntPtr FindClass (string classname, ref IntPtr cachedJniClassHandle)
		{
			if (cachedJniClassHandle == IntPtr.Zero)
				cachedJniClassHandle = FindClass (classname);
			return cachedJniClassHandle;
		}

		const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

		static Type ClassOf (IntPtr jclass)
		{
			return (Type) Get (jclass);
		}

		static int ParameterCount (string signature)
		{
			int count = 0;
			for (int i = 1; signature [i] != ')'; i++) {
				while (signature [i] == '[')
					i++;
				if (signature [i] == 'L')
					i = signature.IndexOf (';', i);
				count++;
			}
			return count;
		}

		/// <summary>
		/// A member is matched by name and parameter count only, the argument types in sig never
		/// checked, so overloads of equal count resolve to the first found;
		/// '(Ljava/lang/String;[I)V' counts 2, since '[' prefixes are skipped and an L type runs to
		/// its ';'.
		/// </summary>
		static IntPtr MethodId (IntPtr jclass, string name, string sig)
		{
			var type = ClassOf (jclass);
			int count = ParameterCount (sig);
			MethodBase method = name == "<init>"
				? (MethodBase) type.GetConstructors ().FirstOrDefault (c => c.GetParameters ().Length == count)
				: type.GetMethods (Members).FirstOrDefault (m => m.Name == name && m.GetParameters ().Length == count);
			if (method == null)
				throw new Java.Lang.NoSuchMethodError (type.FullName + "." + name + sig);
			return NewRef (method);
		}

		public static IntPtr GetMethodID (IntPtr jclass, string name, string sig)
		{
			return MethodId (jclass, name, sig);
		}

		public static IntPtr GetStaticMethodID (IntPtr jclass, string name, string sig)
		{
			return MethodId (jclass, name, sig);
		}

		public static IntPtr GetFieldID (IntPtr jclass, string name, string sig)
		{
			var field = ClassOf (jclass).GetField (name, Members);
			if (field == null)
				throw new Java.Lang.NoSuchFieldError (name);
			return NewRef (field);
		}

		public static IntPtr GetStaticFieldID (IntPtr jclass, string name, string sig)
		{
			return GetFieldID (jclass, name, sig);
		}

		public static IntPtr GetObjectField (IntPtr jobject, IntPtr jfieldID)
		{
			return NewRef (((FieldInfo) Get (jfieldID)).GetValue (Get (jobject)));
		}

		public static void SetField (IntPtr jobject, IntPtr jfieldID, IntPtr val)
		{
			((FieldInfo) Get (jfieldID)).SetValue (Get (jobject), Get (val));
		}

		public static IntPtr GetStaticObjectField (IntPtr jclass, IntPtr jfieldID)
		{
			return NewRef (((FieldInfo) Get (jfieldID)).GetValue (null));
		}

		public static void SetStaticField (IntPtr jclass, IntPtr jfieldID, IntPtr val)
		{
			((FieldInfo) Get (jfieldID)).SetValue (null, Get (val));
		}

		static object Invoke (IntPtr jobject, IntPtr jmethod, JValue[] parms)
		{
			var method = (MethodBase) Get (jmethod);
			var args = (parms ?? new JValue [0]).Select (p => Get (p.handle)).ToArray ();
			try {
				var ctor = method as ConstructorInfo;
				return ctor != null ? ctor.Invoke (args) : method.Invoke (Get (jobject), args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				throw;
			}
		}

		public static IntPtr NewObject (IntPtr jclass, IntPtr jmethod, params JValue[] parms)
		{
			return NewRef (Invoke (IntPtr.Zero, jmethod, parms));
		}

		public static IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms)
		{
			return NewRef (Invoke (jobject, jmethod, parms));
		}

		/// <summary>
		/// jclass is ignored and reflection dispatches virtually, where JNI calls that class's own
		/// implementation.
		/// </summary>
		public static IntPtr CallNonvirtualObjectMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms)
		{
			return NewRef (Invoke (jobject, jmethod, parms));
		}

		public static long CallLongMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms)
		{
			return (long) Invoke (jobject, jmethod, parms);
		}

		public static void CallVoidMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms)
		{
			Invoke (jobject, jmethod, parms);
		}

		public static void CallNonvirtualVoidMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms)
		{
			Invoke (jobject, jmethod, parms);
		}

		public static IntPtr CallStaticObjectMethod (IntPtr jclass, IntPtr jmethod, params JValue[] parms)
		{
			return NewRef (Invoke (IntPtr.Zero, jmethod, parms));
		}

		public static IntPtr NewString (string text)
		{
			return NewRef (text);
		}

		public static string GetString (IntPtr value, JniHandleOwnership transfer)
		{
			var text = (string) Get (value);
			Release (value, transfer);
			return text;
		}

		public static IntPtr NewArray (string[] array)
		{
			return NewRef (array == null ? null : (string[]) array.Clone ());
		}

		public static Array GetArray (IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
		{
			var items = (Array) Get (array_ptr);
			Release (array_ptr, transfer);
			if (items == null)
				return null;
			var result = Array.CreateInstance (element_type, items.Length);
			for (int i = 0; i < items.Length; i++) {
				var item = items.GetValue (i);
				result.SetValue (item is string ? item : Java.Lang.Object.GetObject (NewRef (item), JniHandleOwnership.TransferLocalRef, element_type), i);
			}
			return result;
		}

		public static IntPtr ToLocalJniHandle (IJavaObject value)
		{
			return value == null ? IntPtr.Zero : NewGlobalRef (value.Handle);
		}
	}

	/// <summary>A java.util.List seen from .NET; the Java-side list is an ArrayList in the handle table.</summary>
	[Register ("java/util/ArrayList", DoNotGenerateAcw = true)]
	public class JavaList : Java.Lang.Object, IList
	{
		public JavaList (IntPtr handle, JniHandleOwnership transfer)
			: base (handle, transfer)
		{
		}

		/// <summary>
		/// The list is read straight from the handle table rather than through JNI calls.
		/// </summary>
		internal IList Items {
			get { return (IList) JNIEnv.Get (Handle); }
		}

		public static IList FromJniHandle (IntPtr handle, JniHandleOwnership transfer)
		{
			return handle == IntPtr.Zero ? null : (IList) Java.Lang.Object.GetObject (handle, transfer, typeof (JavaList));
		}

		public static IntPtr ToLocalJniHandle (IList items)
		{
			var list = items as JavaList;
			return list != null ? JNIEnv.ToLocalJniHandle (list) : JNIEnv.NewRef (items == null ? null : new ArrayList (items));
		}

		public int Count { get { return Items.Count; } }
		public bool IsReadOnly { get { return false; } }
		public bool IsFixedSize { get { return false; } }
		public bool IsSynchronized { get { return false; } }
		public object SyncRoot { get { return Items; } }
		public object this [int index] { get { return Items [index]; } set { Items [index] = value; } }
		public int Add (object item) { return Items.Add (item); }
		public void Clear () { Items.Clear (); }
		public bool Contains (object item) { return Items.Contains (item); }
		public int IndexOf (object item) { return Items.IndexOf (item); }
		public void Insert (int index, object item) { Items.Insert (index, item); }
		public void Remove (object item) { Items.Remove (item); }
		public void RemoveAt (int index) { Items.RemoveAt (index); }
		public void CopyTo (Array array, int index) { Items.CopyTo (array, index); }
		public IEnumerator GetEnumerator () { return Items.GetEnumerator (); }
	}

	public class JavaList<T> : JavaList, IList<T>
	{
		public JavaList (IntPtr handle, JniHandleOwnership transfer)
			: base (handle, transfer)
		{
		}

		public static new IList<T> FromJniHandle (IntPtr handle, JniHandleOwnership transfer)
		{
			return handle == IntPtr.Zero ? null : (IList<T>) Java.Lang.Object.GetObject (handle, transfer, typeof (JavaList<T>));
		}

		public static IntPtr ToLocalJniHandle (IList<T> items)
		{
			return JavaList.ToLocalJniHandle (items == null ? null : items as IList ?? items.ToList ());
		}

		public new T this [int index] { get { return (T) Items [index]; } set { Items [index] = value; } }
		public void Add (T item) { Items.Add (item); }
		public bool Contains (T item) { return Items.Contains (item); }
		public int IndexOf (T item) { return Items.IndexOf (item); }
		public void Insert (int index, T item) { Items.Insert (index, item); }
		public bool Remove (T item) { bool found = Items.Contains (item); Items.Remove (item); return found; }
		public void CopyTo (T[] array, int index) { Items.CopyTo (array, index); }
		public new IEnumerator<T> GetEnumerator () { return Items.Cast<T> ().GetEnumerator (); }
	}
}

namespace Java.Interop
{
	/// <summary>
	/// Empty here; the library's interface declares the peer's reference and lifecycle members.
	/// </summary>
	public interface IJavaPeerable : IDisposable
	{
	}
}
