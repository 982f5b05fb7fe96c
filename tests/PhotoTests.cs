/*
 * Tests the photo screen opened by a camera link. The link's query supplies the email address,
 * subject, message and prompt. The gallery and camera buttons start pickers whose results the host
 * feeds back, and the picked image is shown as a thumbnail. The send and share menu items build
 * mail and share intents around the image file. Recreating the activity must keep both the chosen
 * image and the camera's pending output file.
 */
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using GaldaLin.TouchApp.Viewer.Android;
using Xunit;

namespace GaldaLin.TouchApp.Tests
{
	public class PhotoTests
	{
		const string Link = "native://camera?email=photos@galdalin.test&subject=Photo&message=My%20photo&prompt=Send%20us%20a%20photo";

		public PhotoTests()
		{
			TestHost.Reset();
		}

		/// <summary>
		/// The header of a 640x480 image, all that the device's decoder reads.
		/// </summary>
		static string Image( string name, byte[] header )
		{
			// The bytes go into a temp file, and its path is what the host hands back as the
			// picker's result.
			var path = System.IO.Path.Combine( System.IO.Path.GetTempPath(), name );
			File.WriteAllBytes( path, header );
			return path;
		}

		static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 2, 0x80, 0, 0, 1, 0xE0, 8, 2, 0, 0, 0 };
		static readonly byte[] Jpeg = { 0xFF, 0xD8, 0xFF, 0xE0, 0, 4, 0, 0, 0xFF, 0xC0, 0, 11, 8, 1, 0xE0, 2, 0x80, 1, 1, 0x11, 0 };

		static void Menu( string item )
		{
			// Runs on the host's UI thread and selects the menu item whose id matches the given
			// resource name.
			Host.Run( () => Host.Top.OnOptionsItemSelected( Host.Top.OptionsMenu.Items.First( i => i.ItemId == Android.Content.Res.Resources.IdOf( "@id/" + item ) ) ) );
		}

		static Bitmap Thumbnail
		{
			// Null until a picked image has been decoded into the thumbnail view.
			get { return ( (ImageView)TestHost.View( "imageView1" ) ).Image as Bitmap; }
		}

		[Fact]
		public void FooterCameraLinkPicksAPhotoAndSendsOrSharesIt()
		{
			Host.Deliver( new Intent( Application.Context, typeof( MainActivity ) ) );
			Host.Run( () => ( (FooterView)TestHost.View( "footerView" ) ).TapLink( Link ) );
			Assert.IsType<PhotoPreviewActivity>( Host.Top );
			Assert.Equal( "Send us a photo", TestHost.Text( "promptText" ) );

			Menu( "action_send" );
			// Sending with no image chosen only shows a toast.
			Assert.Equal( "Please select an image", Toast.Shown.Last() );

			TestHost.Click( "btnGal" );
			Assert.Equal( "image/*", ( (Intent)TestHost.LastStarted().GetExtra( Intent.ExtraIntent ) ).Type );
			Host.Answer( true, Image( "gallery.png", Png ) );
			TestHost.WaitFor( () => Thumbnail != null );
			// The thumbnail is 320 by 240, half the picked image in each direction.
			Assert.Equal( 320, Thumbnail.Width );
			Assert.Equal( 240, Thumbnail.Height );
			// Once an image is shown, the picker buttons are hidden.
			Assert.Equal( ViewStates.Gone, TestHost.View( "gallery" ).Visibility );

			Menu( "action_send" );
			var mail = (Intent)TestHost.LastStarted().GetExtra( Intent.ExtraIntent );
			// The link's email, subject and message fill the mail extras, with percent-encoded
			// spaces decoded.
			Assert.Equal( "message/rfc822", mail.Type );
			Assert.Equal( new[] { "photos@galdalin.test" }, mail.GetExtra( Intent.ExtraEmail ) );
			Assert.Equal( "Photo", mail.GetStringExtra( Intent.ExtraSubject ) );
			Assert.Equal( "My photo", mail.GetStringExtra( Intent.ExtraText ) );
			Assert.EndsWith( "gallery.png", mail.GetExtra( Intent.ExtraStream ).ToString() );

			// After recreation the thumbnail is rebuilt from the saved image, and share attaches
			// that same file.
			Host.Recreate();
			TestHost.WaitFor( () => Thumbnail != null );
			Menu( "action_share" );
			var share = (Intent)TestHost.LastStarted().GetExtra( Intent.ExtraIntent );
			Assert.Equal( "image/*", share.Type );
			Assert.EndsWith( "gallery.png", share.GetExtra( Intent.ExtraStream ).ToString() );
		}

		[Fact]
		public void CameraFileSurvivesRecreationAndACancelledCaptureShowsNothing()
		{
			Host.Deliver( new Intent( Application.Context, typeof( PhotoPreviewActivity ) ).PutExtra( "url", "native://camera?prompt=No%20email" ) );
			// The link has a prompt but no email, yet the prompt text stays empty.
			Assert.Equal( "", TestHost.Text( "promptText" ) );

			TestHost.Click( "btnCam" );
			// A cancelled capture shows no thumbnail and keeps the picker buttons visible.
			Host.Answer( false, null );
			Assert.Null( Thumbnail );
			Assert.Equal( ViewStates.Visible, TestHost.View( "gallery" ).Visibility );

			TestHost.Click( "btnCam" );
			// The camera receives an output uri for the photo. Recreating the activity before the
			// result arrives must keep that path so the result can be read.
			var output = (Android.Net.Uri)TestHost.LastStarted().GetExtra( Android.Provider.MediaStore.ExtraOutput );
			Host.Recreate();
			Host.Answer( true, Image( "camera.jpg", Jpeg ) );
			TestHost.WaitFor( () => Thumbnail != null );
			Assert.Equal( 320, Thumbnail.Width );
			Assert.True( File.Exists( output.Path ) );
		}
	}
}
