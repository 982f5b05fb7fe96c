// Stand-in for Android.Widget (Mono.Android): widgets keep their text, error, image and rows for the app
// and the device to read; ListView builds its rows through the adapter's GetView. Nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
	public class TextView : View
	{
		public TextView (Context context) : base (context) {}
		public virtual string Text { get; set; } = "";
	}

	public class EditText : TextView
	{
		public EditText (Context context) : base (context) {}

		/// <summary>The error shown on the field, for the device to print.</summary>
		public string Error { get; private set; }

		public override string Text {
			get { return base.Text; }
			set { base.Text = value; Error = null; }
		}

		public void SetError (string error, Android.Graphics.Drawables.Drawable icon)
		{
			Error = error;
		}
	}

	public class Button : TextView
	{
		public Button (Context context) : base (context) {}
	}

	public class CheckBox : Button
	{
		/// <summary>
		/// There is no checked state: a click only runs the Click handlers, whereas Android's
		/// CheckBox toggles its check first.
		/// </summary>
		public CheckBox (Context context) : base (context) {}
	}

	public class ImageView : View
	{
		public ImageView (Context context) : base (context) {}

		/// <summary>What the view shows: a Bitmap, or the id of a drawable resource.</summary>
		public object Image { get; private set; }

		public void SetImageBitmap (Android.Graphics.Bitmap bm) { Image = bm; }
		public void SetImageResource (int resId) { Image = resId; }
	}

	public class ProgressBar : View
	{
		public ProgressBar (Context context) : base (context) {}
		public int Max { get; set; }
		public int Progress { get; set; }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout (Context context) : base (context) {}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout (Context context) : base (context) {}
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout (Context context) : base (context) {}
	}

	public abstract class BaseAdapter : Java.Lang.Object
	{
		internal event EventHandler Changed;

		public abstract int Count { get; }
		public abstract long GetItemId (int position);
		public abstract View GetView (int position, View convertView, ViewGroup parent);
		public virtual bool HasStableIds { get { return false; } }

		public void NotifyDataSetChanged ()
		{
			Changed?.Invoke (this, EventArgs.Empty);
		}
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this [int position] { get; }
	}

	public class AdapterView
	{
		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs (AdapterView parent, View view, int position, long id)
			{
				View = view;
				Position = position;
				Id = id;
			}

			public View View { get; private set; }
			public int Position { get; private set; }
			public long Id { get; private set; }
		}
	}

	public class ListView : ViewGroup
	{
		BaseAdapter adapter;

		public ListView (Context context) : base (context) {}

		public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

		public BaseAdapter Adapter {
			get { return adapter; }
			set {
				adapter = value;
				// A null value throws here, whereas Android accepts null to empty the list.
				adapter.Changed += (s, e) => Build ();
				Build ();
			}
		}

		void Build ()
		{
			var rows = new List<View> ();
			for (int i = 0; i < adapter.Count; i++)
				rows.Add (adapter.GetView (i, i < ChildCount ? GetChildAt (i) : null, this));
			RemoveAllViews ();
			rows.ForEach (AddView);
		}

		public bool PerformItemClick (int position)
		{
			ItemClick?.Invoke (this, new AdapterView.ItemClickEventArgs (null, GetChildAt (position), position, adapter.GetItemId (position)));
			return ItemClick != null;
		}
	}

	public enum ToastLength
	{
		Short = 0,
		Long = 1,
	}

	public class Toast : Java.Lang.Object
	{
		/// <summary>Every toast shown, oldest first.</summary>
		public static readonly List<string> Shown = new List<string> ();

		readonly string text;

		Toast (string text)
		{
			this.text = text;
		}

		public static Toast MakeText (Context context, string text, ToastLength duration)
		{
			return new Toast (text);
		}

		public void Show ()
		{
			lock (Shown)
				Shown.Add (text);
		}
	}
}
