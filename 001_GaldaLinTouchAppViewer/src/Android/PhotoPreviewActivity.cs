/*
 * Lets the user take a photo or pick one from the gallery, shows a thumbnail, then emails or
 * shares it. The footer url passed as the "url" extra supplies the email address, subject, message
 * and prompt text. Camera and gallery results arrive in OnActivityResult, which sets
 * CapturedImageURI and the IsImageLoaded flag that the Send and Share menu items require. The
 * image URI and the camera file path are saved in the instance state and restored, so the
 * thumbnail is reloaded after the activity is recreated.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.IO;
using Android.Content.PM;
using Android.Graphics;
using Android.Provider;
using Android.Media;
using Android.Support.V7.App;
using GaldaLin.TouchApp;
using GaldaLin.TouchApp.Viewer.Android;
using GaldaLin.TouchApp.Helpers;
using GaldaLin.TouchApp.Footer;

namespace GaldaLin.TouchApp.Viewer.Android
{
	[Activity(ParentActivity=typeof(MainActivity), ConfigurationChanges =ConfigChanges.KeyboardHidden | ConfigChanges.Orientation| ConfigChanges.ScreenSize)]
	public partial class PhotoPreviewActivity : AppCompatActivity
	{
		const string TAG = "PhotoPreviewActivity";
		const int FILECHOOSER_RESULTCODE_API_16 = 1;
		const int FILECHOOSER_RESULTCODE_API_21 = 2;
		const int GALLERY_RESULTCODE = 5;
		const int TAKEPHOTO_RESULTCODE = 6;

		/// <summary>
		/// Bundle keys for the chosen image URI and for the camera output file path.
		/// </summary>
		const string BUNDLESTATE_CAPTUREDURI = "filename";
		const string BUNDLESTATE_CAMERA_FILE_URI = "camera_file";

		/// <summary>
		/// Camera output file, set before the camera starts so the result handler knows where the
		/// photo was written.
		/// </summary>
		Java.IO.File file;
		Button btnCam, btnGal;
		global::Android.Net.Uri CapturedImageURI;
		global::Android.Support.V7.Widget.Toolbar _toolBar;
		bool IsImageLoaded;
		string Prompt = string.Empty;
		string IncomingUrl = string.Empty;
		string Email = string.Empty;
		string Subject = string.Empty;
		string Message = string.Empty;

		/// <summary>
		/// Looked up on every access rather than cached.
		/// </summary>
		ImageView Thumbnail { get { return FindViewById<ImageView> (Resource.Id.imageView1); } }


		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.Photo);
			Thumbnail.Visibility = ViewStates.Gone;
			btnCam = FindViewById<Button> (Resource.Id.btnCam);
			btnGal = FindViewById<Button> (Resource.Id.btnGal);
			_toolBar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.app_bar);
			SetSupportActionBar (_toolBar);
			SupportActionBar.SetDisplayHomeAsUpEnabled (true);
			SupportActionBar.Title = string.Empty;

			btnCam.Click += OpenCamera;
			btnGal.Click += OpenGallery;
			IncomingUrl = Intent.GetStringExtra ("url");
			// Must run before the prompt text is set below, since it fills Prompt along with the
			// email fields.
			InitializeViewText (IncomingUrl);

			var PromptText = FindViewById<TextView>(Resource.Id.promptText);
			PromptText.Text = Prompt;


		}

		public override bool OnCreateOptionsMenu ( IMenu menu)
		{  
			MenuInflater.Inflate (Resource.Menu.photoPreview, menu); 
			return base.OnCreateOptionsMenu (menu);
		}  

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// Send and Share act only once an image is shown; otherwise they show a toast.
			if (IsImageLoaded) {
				if (item != null && item.ItemId == Resource.Id.action_send) {
					SendThis (null, null);
				} else if (item != null && item.ItemId == Resource.Id.action_share) {
					ShareThis(null, null);
				}
			} else if (item != null && (item.ItemId == Resource.Id.action_send || item.ItemId == Resource.Id.action_share)) {
				Toast.MakeText (this, "Please select an image", ToastLength.Short).Show ();
			}
			return base.OnOptionsItemSelected (item);

		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			file = null;
			CapturedImageURI = null;
			btnCam = null;
			btnGal = null;
		}

		protected override void OnStart ()
		{
			base.OnStart ();
			DroidAnalytics.SendScreenView("Camera");
		}


		protected override void OnSaveInstanceState (Bundle outState)
		{
			base.OnSaveInstanceState (outState);

			if (CapturedImageURI != null)
				outState.PutString (BUNDLESTATE_CAPTUREDURI, CapturedImageURI.ToString ());

			if (file != null)
				outState.PutString (BUNDLESTATE_CAMERA_FILE_URI, file.AbsolutePath);
		}

		protected override async void OnRestoreInstanceState (Bundle savedInstanceState)
		{
			base.OnRestoreInstanceState (savedInstanceState);

			// The file is restored so that a camera result arriving after recreation can still
			// build its URI from it.
			var cameraFileUri = savedInstanceState.GetString (BUNDLESTATE_CAMERA_FILE_URI, null);
			if (cameraFileUri != null)
				file = new Java.IO.File (cameraFileUri);

			// A saved image URI means a thumbnail was showing, so the same visible state is
			// rebuilt and the image is decoded again.
			if (savedInstanceState.ContainsKey (BUNDLESTATE_CAPTUREDURI) &&
			    !String.IsNullOrEmpty (savedInstanceState.GetString (BUNDLESTATE_CAPTUREDURI))) {
				CapturedImageURI = global::Android.Net.Uri.Parse (savedInstanceState.GetString (BUNDLESTATE_CAPTUREDURI));
				FindViewById(Resource.Id.gallery).Visibility = ViewStates.Gone;
				Thumbnail.Visibility = ViewStates.Visible;
				IsImageLoaded = true;
				await LoadImageAsync (CapturedImageURI);
			}
		}

		protected override async void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);
			// Views are not updated for an activity that is closing.
			if (IsFinishing) {
				return;
			}
			var loadImage = false;
			if (requestCode == TAKEPHOTO_RESULTCODE) {
				if (resultCode == Result.Ok) {
					// The camera writes to the file given in OpenCamera, so the URI is built from
					// that file rather than from data.
					CapturedImageURI = global::Android.Net.Uri.FromFile (file);
					loadImage = true;
				} else if (resultCode == Result.Canceled) {
					// A cancelled capture forgets the file so it is not saved as the camera file
					// in the instance state.
					file = null;
				}

			} else if (requestCode == GALLERY_RESULTCODE && data !=null ) {
				if (resultCode == Result.Ok) {
					CapturedImageURI = data.Data;

					loadImage = true;
				} else if (resultCode == Result.Canceled) {

				}
			}

			// display the thumbnail
			if (loadImage) {
				Thumbnail.Visibility = ViewStates.Visible;
				IsImageLoaded = true;
				FindViewById(Resource.Id.gallery).Visibility = ViewStates.Gone;
				// Load and display the image
				await LoadImageAsync (CapturedImageURI);
			}
		}




		/// <summary>
		/// Decodes in two passes: the first reads only the dimensions, which CalculateInSampleSize
		/// uses with the 150 by 150 target to pick a downsampling factor, and the second decodes
		/// the reduced bitmap. Each pass opens its own stream because the first is consumed and
		/// disposed.
		/// </summary>
		async Task LoadImageAsync (global::Android.Net.Uri uri)
		{


			//Resize
			int height = 150;
			int width = 150;

			//First decode with inJustDecodeBounds=true to check dimensions
			var options = new BitmapFactory.Options { InJustDecodeBounds = true };
			using (var stream = ContentResolver.OpenInputStream (uri))
				await BitmapFactory.DecodeStreamAsync (stream, null, options);

			// Calculate inSampleSize
			options.InSampleSize = CalculateInSampleSize (options, width, height);

			// Decode bitmap with inSampleSize set
			options.InJustDecodeBounds = false;
			Bitmap bitmap;
			using (var stream = ContentResolver.OpenInputStream (uri))
				bitmap = await BitmapFactory.DecodeStreamAsync (stream, null, options);



			Thumbnail.SetImageBitmap (bitmap);

		}

		void SendThis (object sender, EventArgs e)
		{
			DroidAnalytics.SendEvent("Camera", "Send");
			Intent sendEmail = new Intent(Intent.ActionSend);
			// Recipient, subject and body come from InitializeViewText and stay empty strings if
			// it returned early.
			sendEmail.PutExtra(Intent.ExtraEmail, new string[] { Email });
			sendEmail.PutExtra(Intent.ExtraSubject, Subject);
			sendEmail.PutExtra(Intent.ExtraText, Message);
			sendEmail.PutExtra (Intent.ExtraStream, CapturedImageURI);
			// The message/rfc822 type narrows the chooser to email apps.
			sendEmail.SetType ("message/rfc822");
			StartActivity(Intent.CreateChooser(sendEmail,"Send mail"));
		}

		void ShareThis (object sender, EventArgs e)
		{
			DroidAnalytics.SendEvent("Camera", "Share");
			var imageIntent = new Intent (Intent.ActionSend);
			imageIntent.SetType ("image/*");
			imageIntent.PutExtra (Intent.ExtraStream, CapturedImageURI);
			StartActivity (Intent.CreateChooser (imageIntent, "Share Photo"));
		}

		void OpenCamera (object sender, EventArgs e)
		{
			DroidAnalytics.SendEvent("Camera", "Camera");
			Intent intent = new Intent (MediaStore.ActionImageCapture);
			// Photos go to a MyAppCamera folder under the public Pictures directory, created if
			// missing, with a GUID name so each capture gets a new file.
			Java.IO.File cameraDirectory = new Java.IO.File (
				global::Android.OS.Environment.GetExternalStoragePublicDirectory (
					global::Android.OS.Environment.DirectoryPictures), "MyAppCamera");
			if (!cameraDirectory.Exists ())
				cameraDirectory.Mkdirs ();

			file = new Java.IO.File (cameraDirectory, String.Format ("MyAppPhoto_{0}.jpg", Guid.NewGuid ()));
			intent.PutExtra (MediaStore.ExtraOutput, global::Android.Net.Uri.FromFile (file));
			StartActivityForResult (intent, TAKEPHOTO_RESULTCODE);


		}

		void OpenGallery (object sender, EventArgs e)
		{
			DroidAnalytics.SendEvent("Camera", "Gallery");
			var imageIntent = new Intent ();
			imageIntent.SetType ("image/*");
			imageIntent.SetAction (Intent.ActionGetContent);
			StartActivityForResult (
				Intent.CreateChooser (imageIntent, "Select Picture"), GALLERY_RESULTCODE);
		}

		protected void InitializeViewText(string url)
		{
			// Each check returns early and keeps the fields' earlier values, so a url that is not
			// a camera action or has no email leaves Prompt, Subject and Message unset.
			if(!FooterNativeUri.IsNativeUri(url))
			{
				TraceLog.Warn(TAG, "Could not parse camera url: {0}", url);
				return;

			}

			FooterNativeUri footerNativeUri = FooterNativeUri.Parse(url);

			if (footerNativeUri.Action != "camera")
			{
				TraceLog.Warn(TAG, "Url is not for a camera action: {0}", url);
				return;
			}

			// The email is required; without it the prompt, subject and message are not read.
			Email = footerNativeUri.QueryValues.GetValue("email", null);

			if(string.IsNullOrWhiteSpace(Email))
			{
				TraceLog.Warn(TAG, "No email specified for camera action");
				return;
			}

			Prompt = footerNativeUri.QueryValues.GetValue("prompt", null);
			Subject = footerNativeUri.QueryValues.GetValue("subject", null);
			Message = footerNativeUri.QueryValues.GetValue("message", null);
		}
	}
}
