// Stand-in for Mono.Android's Java.Lang, Java.IO, Java.Util and Org.W3c.Dom types, over the JNI stand-in
// (Runtime/JNIEnv.cs). An object made in .NET is its own Java-side object; one wrapped from a handle keeps
// a global reference to the Java-side object, and each Java-side object has at most one live peer.
using System;
using System.Reflection;
using Android.Runtime;

namespace Java.Lang
{
	[Register ("java/lang/Object", DoNotGenerateAcw = true)]
	public class Object : IJavaObject
	{
		public Object ()
		{
			Handle = JNIEnv.NewRef (this);
			JNIEnv.SetPeer (this, this);
		}

		public Object (IntPtr handle, JniHandleOwnership transfer)
		{
			if (handle != IntPtr.Zero)
				SetHandle (handle, transfer);
		}

		public IntPtr Handle { get; private set; }

		protected virtual IntPtr ThresholdClass {
			get { return IntPtr.Zero; }
		}

		protected virtual Type ThresholdType {
			get { return typeof (Object); }
		}

		protected void SetHandle (IntPtr value, JniHandleOwnership transfer)
		{
			Handle = JNIEnv.NewGlobalRef (value);
			JNIEnv.Release (value, transfer);
			JNIEnv.SetPeer (JNIEnv.Get (Handle), this);
		}

		/// <summary>The live peer of the handle's Java-side object, else a new one of type (its Invoker when abstract).</summary>
		internal static IJavaObject GetObject (IntPtr handle, JniHandleOwnership transfer, Type type)
		{
			if (handle == IntPtr.Zero)
				return null;
			var peer = JNIEnv.PeerOf (JNIEnv.Get (handle));
			if (peer != null && type.IsInstanceOfType (peer)) {
				JNIEnv.Release (handle, transfer);
				return peer;
			}
			if (type.IsAbstract || type.IsInterface)
				type = type.Assembly.GetType (type.FullName + "Invoker", true);
			return (IJavaObject) Activator.CreateInstance (type, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { handle, transfer }, null);
		}

		public static T GetObject<T> (IntPtr handle, JniHandleOwnership transfer)
			where T : class, IJavaObject
		{
			return (T) GetObject (handle, transfer, typeof (T));
		}

		public static T GetObject<T> (IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer)
			where T : class, IJavaObject
		{
			return GetObject<T> (handle, transfer);
		}

		public virtual void Dispose ()
		{
			if (Handle != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (Handle);
			Handle = IntPtr.Zero;
		}
	}

	[Register ("java/lang/Enum", DoNotGenerateAcw = true)]
	public abstract class Enum : Object
	{
		protected Enum (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}

		public override string ToString ()
		{
			return JNIEnv.Get (Handle).ToString ();
		}
	}

	public class Throwable : System.Exception
	{
		public Throwable (string message)
			: base (message)
		{
		}
	}

	public class ClassNotFoundException : Throwable
	{
		public ClassNotFoundException (string message) : base (message) {}
	}

	public class NoSuchMethodError : Throwable
	{
		public NoSuchMethodError (string message) : base (message) {}
	}

	public class NoSuchFieldError : Throwable
	{
		public NoSuchFieldError (string message) : base (message) {}
	}

	public class IllegalArgumentException : Throwable
	{
		public IllegalArgumentException (string message) : base (message) {}
	}
}

namespace Java.IO
{
	/// <summary>What a failing host call throws, as on Android.</summary>
	public class IOException : Java.Lang.Throwable
	{
		public IOException (string message) : base (message) {}
	}
}

namespace Java.Util
{
	[Register ("java/util/Date", DoNotGenerateAcw = true)]
	public class Date : Java.Lang.Object
	{
		public Date (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}

		public long Time {
			get { return JNIEnv.CallLongMethod (Handle, JNIEnv.GetMethodID (JNIEnv.FindClass ("java/util/Date"), "getTime", "()J")); }
		}
	}
}

namespace java.util
{
	/// <summary>Java side of java.util.Date: milliseconds since 1970.</summary>
	public class Date
	{
		readonly long time;

		public Date (long time)
		{
			this.time = time;
		}

		public long getTime ()
		{
			return time;
		}
	}
}

namespace Org.W3c.Dom
{
	[Register ("org/w3c/dom/Document", DoNotGenerateAcw = true)]
	public interface IDocument : IJavaObject
	{
	}

	[Register ("org/w3c/dom/Element", DoNotGenerateAcw = true)]
	public interface IElement : IJavaObject
	{
	}
}
