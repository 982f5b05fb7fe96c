// Stand-in for Android's resources (Mono.Android): the host finds the app's Resource class through the
// assembly's ResourceDesigner attribute and reads Resources/layout/*.axml, values/Strings.xml and menu/*.xml
// beside the app's assembly. Android.Resource holds the framework resources the app names.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Android.Runtime
{
	[AttributeUsage (AttributeTargets.Assembly)]
	public sealed class ResourceDesignerAttribute : Attribute
	{
		public ResourceDesignerAttribute (string fullName)
		{
			FullName = fullName;
		}

		public string FullName { get; private set; }
		public bool IsApplication { get; set; }
	}
}

namespace Android
{
	public sealed class Resource
	{
		public sealed class Drawable
		{
			public const int IcDialogAlert = 17301543;
		}

		public sealed class String
		{
			public const int Ok = 17039370;
		}
	}
}

namespace Android.Util
{
	public class DisplayMetrics : Java.Lang.Object
	{
		/// <summary>The device's density, a setting of the host.</summary>
		public float Density { get; set; } = 2.0f;
	}

	public interface IAttributeSet
	{
		string GetAttributeValue (string namespaceUri, string attribute);
	}
}

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		public const string AndroidNs = "http://schemas.android.com/apk/res/android";
		static Type designer;

		public static readonly Resources System = new Resources ();

		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics ();

		/// <summary>The app's Resource class, named by its assembly's ResourceDesigner attribute.</summary>
		public static Type Designer {
			get {
				if (designer == null) {
					var attribute = AppDomain.CurrentDomain.GetAssemblies ()
						.Select (a => new { a, d = a.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute> () })
						.First (x => x.d != null && x.d.IsApplication);
					designer = attribute.a.GetType (attribute.d.FullName, true);
				}
				return designer;
			}
		}

		/// <summary>A file of the app's Resources folder.</summary>
		public static string AppFile (string path)
		{
			return Path.Combine (Path.GetDirectoryName (Designer.Assembly.Location), "Resources", path);
		}

		static Type Kind (Type resource, string kind)
		{
			return resource.GetNestedType (kind);
		}

		/// <summary>The name of a resource id of that kind (Layout, Id, String, Drawable, Menu), app's or framework's.</summary>
		public static string NameOf (string kind, int id)
		{
			return new [] { Designer, typeof (Android.Resource) }.Select (r => Kind (r, kind)).Where (k => k != null)
				.SelectMany (k => k.GetFields ()).Where (f => f.IsLiteral && (int) f.GetRawConstantValue () == id)
				.Select (f => f.Name).FirstOrDefault ();
		}

		/// <summary>The id of "@+id/name", "@string/name" or "@android:string/name" references.</summary>
		public static int IdOf (string reference)
		{
			var m = Regex.Match (reference, @"^@\+?(android:)?(\w+)/(\w+)$");
			var kind = Kind (m.Groups [1].Success ? typeof (Android.Resource) : Designer, char.ToUpper (m.Groups [2].Value [0]) + m.Groups [2].Value.Substring (1));
			var field = kind.GetField (m.Groups [3].Value);
			if (field == null)
				throw new Resources.NotFoundException (reference);
			return (int) field.GetRawConstantValue ();
		}

		public string GetString (int id, params object[] formatArgs)
		{
			var name = NameOf ("String", id);
			string text = id == Android.Resource.String.Ok ? "OK" : XDocument.Load (AppFile ("values/Strings.xml")).Root
				.Elements ("string").Where (e => (string) e.Attribute ("name") == name).Select (e => e.Value).FirstOrDefault ();
			if (text == null)
				throw new NotFoundException ("String resource ID #0x" + id.ToString ("x"));
			return Regex.Replace (text, @"%(\d+)\$[sd]", m => Convert.ToString (formatArgs [int.Parse (m.Groups [1].Value) - 1]));
		}

		public class NotFoundException : Java.Lang.Throwable
		{
			public NotFoundException (string message) : base (message) {}
		}
	}
}
