/*
 * Shows a no-connection prompt inside the main activity, with refresh, home and optional back
 * buttons that call back into the hosting MainActivity. NewInstance stores the origin text and the
 * back-button flag in the fragment's Arguments, and the properties read them from there, so they
 * survive the fragment being recreated. SetPromptText updates both the stored argument and the
 * visible text.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.App;
using GaldaLin.TouchApp;

namespace GaldaLin.TouchApp.Viewer.Android
{
	public class ErrorPromptFragment : Fragment
	{
		private const string TAG = "ErrorPrompt";

		public ErrorPromptFragment ()
		{
		}

		public string Origin {
			get {
				return Arguments.GetString ("origin");
			}
		}

		public bool ShowBackButton {
			get {
				return Arguments.GetBoolean ("showback");
			}
		}

		/// <summary>
		/// Use this factory rather than the constructor: Origin and ShowBackButton read Arguments,
		/// which only the factory fills.
		/// </summary>
		public static ErrorPromptFragment NewInstance (string origin, bool showBackButton)
		{
			var frag = new ErrorPromptFragment{ Arguments = new Bundle () };

			frag.Arguments.PutString ("origin", origin);

			frag.Arguments.PutBoolean ("showback", showBackButton);

			return frag;
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.ErrorPrompt, container, false);

			var promptText = view.FindViewById<TextView> (Resource.Id.Text);
			// Origin is formatted into the no_internet string resource, so text stored by
			// SetPromptText is also passed through that template when the view is rebuilt.
			promptText.Text = GetString (Resource.String.no_internet, Origin);

			var refreshButton = view.FindViewById<Button> (Resource.Id.button1);
			var homeButton = view.FindViewById<Button> (Resource.Id.button2);
			var backButton = view.FindViewById<Button> (Resource.Id.button3);
			refreshButton.Click += RefreshClick;
			homeButton.Click += HomeClick;
			backButton.Click += GoBackClick;

			if (ShowBackButton) {
				backButton.Visibility = ViewStates.Visible;
			} else {
				backButton.Visibility = ViewStates.Gone;
			}

			return view;				
		}

		/// <summary>
		/// The click handlers and Dismiss assume the host activity is a MainActivity and call
		/// straight into it.
		/// </summary>
		protected void HomeClick (object sender, EventArgs e)
		{
			var activity = Activity as MainActivity;
			activity.LoadHomePage ();
		}

		protected void RefreshClick (object sender, EventArgs e)
		{
			var activity = Activity as MainActivity;
			activity.ReloadPage ();
		}

		protected void GoBackClick (object sender, EventArgs e)
		{
			var activity = Activity as MainActivity;
			activity.GoBack ();
		}

		public void SetPromptText (string text)
		{
			Arguments.PutString ("origin", text);
			// View is null before OnCreateView or after the view is destroyed; then only the
			// argument changes, and OnCreateView shows it later.
			var promptText = View?.FindViewById<TextView> (Resource.Id.Text);
			if (promptText != null) {
				promptText.Text = text;
			}
		}

		protected void Dismiss ()
		{
			var activity = Activity as MainActivity;
			activity.RemoveFragment (this);
		}
	}
}
