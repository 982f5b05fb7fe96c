// Stand-in for Android.Views (Mono.Android): views keep their state (id, visibility, text, click
// handlers, measured size) for the app and the device to read; the inflater makes them from the app's
// layout files by tag. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
	}
}

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8,
	}

	public enum MeasureSpecMode
	{
		Unspecified = 0,
		Exactly = 0x40000000,
	}

	public class View : Java.Lang.Object
	{
		public View (Context context)
		{
			Context = context;
		}

		public View (Context context, Android.Util.IAttributeSet attrs) : this (context) {}
		public View (Context context, Android.Util.IAttributeSet attrs, int defStyle) : this (context) {}

		public Context Context { get; private set; }
		public int Id { get; set; }
		public ViewStates Visibility { get; set; }
		public bool Enabled { get; set; } = true;
		public ViewGroup Parent { get; internal set; }
		public int MeasuredWidth { get; private set; }
		public int MeasuredHeight { get; private set; }

		/// <summary>The drawable resource of the background (0 for a colour), for the device to print.</summary>
		public int BackgroundResource { get; private set; }

		public Resources Resources {
			get { return Context.Resources; }
		}

		public event EventHandler Click;

		public bool PerformClick ()
		{
			// A disabled view ignores the call here, whereas Android's performClick runs the
			// listener whatever the enabled state.
			if (Click == null || !Enabled)
				return false;
			Click (this, EventArgs.Empty);
			return true;
		}

		public void SetBackgroundColor (Android.Graphics.Color color) { BackgroundResource = 0; }
		public void SetBackgroundResource (int resid) { BackgroundResource = resid; }

		public static class MeasureSpec
		{
			public static int MakeMeasureSpec (int size, MeasureSpecMode mode) { return size | (int) mode; }
			public static int GetSize (int measureSpec) { return measureSpec & 0x3FFFFFFF; }
		}

		public void Measure (int widthMeasureSpec, int heightMeasureSpec)
		{
			OnMeasure (widthMeasureSpec, heightMeasureSpec);
		}

		protected virtual void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension (MeasureSpec.GetSize (widthMeasureSpec), MeasureSpec.GetSize (heightMeasureSpec));
		}

		protected void SetMeasuredDimension (int measuredWidth, int measuredHeight)
		{
			MeasuredWidth = measuredWidth;
			MeasuredHeight = measuredHeight;
		}

		/// <summary>This view and every view inside it.</summary>
		public virtual IEnumerable<View> Tree {
			get { yield return this; }
		}

		public View FindViewById (int id)
		{
			return Tree.FirstOrDefault (v => v.Id == id);
		}

		public T FindViewById<T> (int id) where T : View
		{
			return FindViewById (id) as T;
		}
	}

	public class ViewGroup : View
	{
		readonly List<View> children = new List<View> ();

		public ViewGroup (Context context) : base (context) {}
		public ViewGroup (Context context, Android.Util.IAttributeSet attrs) : base (context) {}

		public int ChildCount { get { return children.Count; } }
		public View GetChildAt (int index) { return children [index]; }

		public void AddView (View child)
		{
			// There is no check that the child already has a parent, where Android throws, and
			// RemoveView and RemoveAllViews below leave Parent set, where Android clears it.
			children.Add (child);
			child.Parent = this;
		}

		public int IndexOf (View child)
		{
			return children.IndexOf (child);
		}

		public void RemoveView (View view)
		{
			children.Remove (view);
		}

		public void RemoveAllViews ()
		{
			children.Clear ();
		}

		public override IEnumerable<View> Tree {
			get { return new [] { this }.Concat (children.ToList ().SelectMany (c => c.Tree)); }
		}
	}

	class AttributeSet : Java.Lang.Object, Android.Util.IAttributeSet
	{
		readonly XElement element;

		public AttributeSet (XElement element)
		{
			this.element = element;
		}

		public string GetAttributeValue (string namespaceUri, string attribute)
		{
			return (string) element.Attribute (XName.Get (attribute, namespaceUri ?? ""));
		}
	}

	public class LayoutInflater : Java.Lang.Object
	{
		readonly Context context;

		public LayoutInflater (Context context)
		{
			this.context = context;
		}

		public View Inflate (int resource, ViewGroup root, bool attachToRoot)
		{
			var view = Make (XDocument.Load (Resources.AppFile ("layout/" + Resources.NameOf ("Layout", resource) + ".axml")).Root);
			if (root != null && attachToRoot)
				root.AddView (view);
			// The inflated view is always returned, whereas Android returns root when it attaches
			// the view to it.
			return view;
		}

		static Type TypeOf (string tag)
		{
			var types = AppDomain.CurrentDomain.GetAssemblies ().Where (a => a == typeof (View).Assembly || a == Resources.Designer.Assembly).SelectMany (a => a.GetTypes ());
			return tag.Contains (".")
				? types.First (t => string.Equals (t.FullName, tag, StringComparison.OrdinalIgnoreCase))
				: new [] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select (ns => typeof (View).Assembly.GetType (ns + tag)).First (t => t != null);
		}

		View Make (XElement element)
		{
			XNamespace android = Resources.AndroidNs;
			// Of the element's attributes only id, text and visibility are applied here, and
			// layout sizes, margins and the rest are not.
			var type = TypeOf (element.Name.LocalName);
			var attrs = new AttributeSet (element);
			var view = (View) (type.GetConstructor (new [] { typeof (Context), typeof (Android.Util.IAttributeSet) }) != null
				? Activator.CreateInstance (type, context, attrs) : Activator.CreateInstance (type, context));
			var id = (string) element.Attribute (android + "id");
			if (id != null)
				view.Id = Resources.IdOf (id);
			var text = (string) element.Attribute (android + "text");
			var textView = view as Android.Widget.TextView;
			if (text != null && textView != null)
				textView.Text = text.StartsWith ("@") ? context.Resources.GetString (Resources.IdOf (text)) : text;
			var visibility = (string) element.Attribute (android + "visibility");
			if (visibility != null)
				view.Visibility = (ViewStates) Enum.Parse (typeof (ViewStates), visibility, true);
			foreach (var child in element.Elements ())
				((ViewGroup) view).AddView (Make (child));
			return view;
		}
	}

	public interface IMenuItem
	{
		int ItemId { get; }
		string Title { get; }
	}

	public interface IMenu
	{
		IList<IMenuItem> Items { get; }
	}

	public class MenuInflater : Java.Lang.Object
	{
		class Item : Java.Lang.Object, IMenuItem
		{
			public int ItemId { get; set; }
			public string Title { get; set; }
		}

		public void Inflate (int menuRes, IMenu menu)
		{
			XNamespace android = Resources.AndroidNs;
			// Only item elements are read, and only their id and title, so groups, submenus and
			// other item attributes are not.
			foreach (var item in XDocument.Load (Resources.AppFile ("menu/" + Resources.NameOf ("Menu", menuRes) + ".xml")).Root.Elements ("item"))
				menu.Items.Add (new Item { ItemId = Resources.IdOf ((string) item.Attribute (android + "id")), Title = (string) item.Attribute (android + "title") });
		}
	}
}
