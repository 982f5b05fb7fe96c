/*
 * Lets a user open a preview of an app by entering an email and app id, or open a demo; either
 * path restarts MainActivity on a fresh task. OnCreate registers for GCM, wires up the buttons and
 * fills the fields from shared preferences. If the activity was started from a link that carries
 * data, it fills the fields from the link's query and submits at once. SubmitPressed checks the
 * fields, shows a spinner that cannot be cancelled, disables the inputs and awaits SetupPreviewer.
 * SetupPreviewer looks up the app, checks the subscription, fetches the view, registers push tags
 * in the background, clears old app files and downloads the package. A successful run saves the
 * inputs for next time. Calls to LoadDeepLink exist only while DEEPLINK is defined.
 */
#define DEEPLINK

using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Gcm.Client;
using GaldaLin.TouchApp.Viewer.Android.Webservice;
using Newtonsoft.Json;
using Rivets;
using System;
using System.Diagnostics;
using Activity = Android.App.Activity;
using System.Threading;

namespace GaldaLin.TouchApp.Viewer.Android
{
	/// <summary>
	/// SingleTop sends a link that is opened while this activity is on top to OnNewIntent instead
	/// of creating a new instance. The Browsable category lets links with this scheme open it from
	/// a browser.
	/// </summary>
	[Activity (
    Icon = "@drawable/icon",
    LaunchMode = global::Android.Content.PM.LaunchMode.SingleTop)]
	[IntentFilter(new [] {Intent.ActionView}, DataScheme="zalvemex", DataHost = "", Categories = new[]{ Intent.CategoryDefault, Intent.CategoryBrowsable })]
	public class ChoosePreviewActivity : Activity
  {
    #region Fields
    private const string TAG = "ChoosePreview";

    // Shared-preference keys that remember the last email and app id that were submitted
    // successfully.
    private const string PREF_KEY_EMAIL = "KEY_PREVIEW_EMAIL";
    private const string PREF_KEY_APPID = "KEY_PREVIEW_APPID";

    Button btnPreview;
    Button btnDemo;
    EditText txtEmail;
    EditText txtAppId;
    TextView lblStatus;
    ProgressBar progressBar;
    // Exists only for the length of a submit; it is created there and set back to null once the
    // await finishes.
    ProgressDialog progress;

    #endregion Fields

    protected override void OnCreate(Bundle bundle)
    {
      base.OnCreate(bundle);

      SetContentView(Resource.Layout.ChoosePreview);
			
			GcmService.RegisterGCM (this);

      btnPreview = FindViewById<Button>(Resource.Id.btnPreview);
      btnDemo = FindViewById<Button>(Resource.Id.btnDemo);
      txtEmail = FindViewById<EditText>(Resource.Id.txtEmail);
      txtAppId = FindViewById<EditText>(Resource.Id.txtAppId);
      lblStatus = FindViewById<TextView>(Resource.Id.lblStatus);
      progressBar = FindViewById<ProgressBar>(Resource.Id.progressPreviewDownload);

      // Hide until donwload begins
      progressBar.Visibility = ViewStates.Gone;

      btnPreview.Click += SubmitPressed;
      btnDemo.Click += DemoPressed;

      PrefillData();

      // Runs after PrefillData, so values from the link replace the saved ones.
      LoadDeepLink(Intent);

    }//OnCreate

    protected override void OnDestroy()
    {
      // The views are set to null so that SetUIEnabled and the download progress callback, which
      // both check for null, do nothing if an await finishes after the activity is destroyed.
      base.OnDestroy();

      btnPreview = null;
      btnDemo = null;
      txtEmail = null;
      txtAppId = null;
      progressBar = null;
    }//OnDestroy

        protected override void OnStart()
        {
            base.OnStart();
            DroidAnalytics.SendScreenView("Choose Preview");
        }//OnStart

    #region Private Methods

        // Only btnPreview is checked, because OnDestroy clears all the views together. Disabling
        // the inputs shows the progress bar, and enabling them hides it.
        private void SetUIEnabled(bool enable)
        {
            if (btnPreview == null)
                return;

            btnPreview.Enabled = enable;
            btnDemo.Enabled = enable;
            txtEmail.Enabled = enable;
            txtAppId.Enabled = enable;

            progressBar.Visibility = enable ? ViewStates.Gone : ViewStates.Visible;

        }//SetUIEnabled

        private void SavePrefillData()
        {
            // Values are trimmed before they are stored; Apply writes them without blocking the UI
            // thread.
            var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
            var prefEditor = prefs.Edit();

            prefEditor.PutString(PREF_KEY_EMAIL, txtEmail.Text.Trim());
            prefEditor.PutString(PREF_KEY_APPID, txtAppId.Text.Trim());

            prefEditor.Apply();
        }

        // Fields stay empty on the first run, when nothing is stored.
        private void PrefillData()
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(this);

            txtEmail.Text = prefs.GetString(PREF_KEY_EMAIL, string.Empty);
            txtAppId.Text = prefs.GetString(PREF_KEY_APPID, string.Empty);
        }//PrefillData

        [Conditional("DEEPLINK")]
        private void LoadDeepLink(Intent intent)
        {
            if (intent.Data != null)
            {
                // The literal is the fallback referer data, used when the intent has no
                // al_applink_data extra.
                var refererData = intent.HasExtra("al_applink_data") ? intent.GetStringExtra("al_applink_data") : "{a:b}";

                var uri = new AppLinkUrl(intent.Data.ToString(), refererData);

                //Do the login
                if (uri.InputQueryParameters.ContainsKey("appid"))
                    txtAppId.Text = uri.InputQueryParameters["appid"];

                if (uri.InputQueryParameters.ContainsKey("email"))
                    txtEmail.Text = uri.InputQueryParameters["email"];

                // Submits automatically. If the link lacked email or appid and no saved value
                // filled it, the check in SubmitPressed flags the field and stops.
                SubmitPressed(btnPreview, null);
            }

        }//LoadDeepLink

        protected override void OnNewIntent(global::Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);
            // A link that arrives while the activity is closing is ignored.
            if (IsFinishing)
                return;

            LoadDeepLink(intent);
        }//OnNewIntent
	
        #endregion Private Methods

        #region EventHandlers
        // Resets everything to the demo state: clears the cache, the stored app info and the push
        // logs, and removes notifications. Then it reloads the app info and relaunches
        // MainActivity. Push registration with no tags runs in the background and is not awaited,
        // so the launch does not wait for it.
        private void DemoPressed(object sender, EventArgs evArgs)
        {
            DroidAnalytics.SendEvent("Choose Preview", "Demo");

            Cache.Instance.Clear();

            //Clear old demo settings
            var appFile = Path.Combine(AppCore.DataPath, "appinfo.xml");
            AppCore.FileSys.DeleteFile(appFile);
            AppCore.PushLogDB.DeleteAll();

            var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;
            notificationManager.CancelAll();

            Task.Run(() =>
            {
                GcmService.RegisterAzure(this);

            }).ContinueWith(t =>
            {
                // Only runs when the task faulted, so t.Exception is never null here.
                TraceLog.Error(TAG, "Exception registering with azure with no tags for demo page: {0} {1}", t.Exception.GetBaseException().GetType().Name, t.Exception.GetBaseException().Message);

            }, TaskContinuationOptions.OnlyOnFaulted);

            AppCore.ReloadAppInfo();

            var intent = new Intent(this, typeof(MainActivity));
            // ClearTask together with NewTask removes this activity from the back stack, so Back
            // does not return to it.
            intent.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
            StartActivity(intent);

        }//DemoPressed

        // An async void event handler; LoadDeepLink also calls it directly, passing btnPreview and
        // null arguments.
        private async void SubmitPressed(object sender, EventArgs evArgs)
        {
            var email = txtEmail.Text.Trim ();
            var appid = txtAppId.Text.Trim ();

            var fields_OK = true;

            // Because of else-if, only the first missing field is flagged, email before app id.
            // Example: with both fields empty, only the email field shows an error.
            if (string.IsNullOrWhiteSpace (email))
            {
                txtEmail.SetError ("Email is required", null);
                fields_OK = false;

            }//if

            else if (string.IsNullOrWhiteSpace (appid))
            {
                txtAppId.SetError ("AppId is required", null);
                fields_OK = false;

            }//else

            if (!fields_OK)
                return;

            progress = new ProgressDialog(this);
            // Not cancellable, so the user cannot dismiss the spinner while setup is running.
            progress.SetCancelable(false);
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.Show();

            //Send off HttpClient off to server to download stuffs
            DroidAnalytics.SendEvent("Choose Preview", "Submit", appid);

            SetUIEnabled(false);

            // The timer measures only SetupPreviewer, and the timing is sent only when it
            // succeeds.
            DroidAnalytics.StartTimer();

            var success = await SetupPreviewer(email, appid);

            var downloadMsLen = DroidAnalytics.EndTimer();

            // The dialog is dismissed and the UI re-enabled on both success and failure; on
            // failure lblStatus already holds the reason set by SetupPreviewer.
            progress.Dismiss();
            progress = null;

            SetUIEnabled(true);

            if (success)
			{
                DroidAnalytics.SendTiming("Choose Preview", "Preview Download", downloadMsLen);

                var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;
                notificationManager.CancelAll();

                AppCore.PushLogDB.ResetRefreshTimeout();

                SavePrefillData();

                lblStatus.Text = string.Empty;

                // A multi-tenant app shows an alert that cannot be cancelled, and MainActivity
                // launches only when OK is pressed.
                if (AppCore.CurrentAppInfo.IsMultiTenant)
                {
                    var alert = new AlertDialog.Builder(this);
						alert.SetMessage("Full Multitenant support is not yet available, Contact Support")
						.SetTitle("Master App Only")
						.SetIcon(global::Android.Resource.Drawable.IcDialogAlert)
						.SetPositiveButton(global::Android.Resource.String.Ok,(s, e) => LaunchMainActivity())
						.SetCancelable(false)
						.Show();

                }//if

				else
                {
						LaunchMainActivity();

                }//else

			}
		
		}//SubmitPressed

       // Starts MainActivity on a new task and clears the existing one, the same way DemoPressed
       // does.
       private void LaunchMainActivity()
       {
                //Prepare to launch MainActivity
                var intent = new Intent(this, typeof(MainActivity));
                intent.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);

                StartActivity(intent);
            }

        #endregion

        #region Utility Methods

        // Each step depends on the one before it. Any failure writes a message to lblStatus and
        // returns false before files are deleted or downloaded. ValidSubscription is read after
        // GetApplication has run.
        private async Task<bool> SetupPreviewer(string email, string appid)
        {

            //Get the appinfo either remote or from cache
            var appInfo = await AppCore.ServerApi.GetApplication(email, appid);

            if (appInfo == null)
            {
                lblStatus.Text = "Unable to find the appid for this email address.";
                return false;

            }//if

            if (AppCore.ServerApi.ValidSubscription == false)
            {
                lblStatus.Text = "The server does not have a valid license for '" + appInfo.Name + "'";
                return false;

            }//if

            lblStatus.Text = "Contacting App Server";

            var appSetup = await AppCore.ServerApi.GetApplicationView(appid);

            if (appSetup == null)
            {
                lblStatus.Text = "Unable to retrieve application view";
                return false;

            }//if

                CancellationTokenSource cancelToken = new CancellationTokenSource();
                // Progress reports come in as (current, max), for example (40, 200) sets the bar
                // to 40 of 200. Progress<T> posts each report to the context it was created on,
                // here the UI thread.
                var progressHandler = new Progress<Tuple<int, int>>(t =>
                    {
                        if (progressBar == null)
                            return;
                        progressBar.Max = t.Item2;
                        progressBar.Progress = t.Item1;
                    });

            // Tags the device with the app id in the background, for example appid "abc" gives the
            // tag "appId_abc"; only failures are logged.
            Task.Run (() => GcmService.RegisterAzure (this, "appId_" + appid))
              .ContinueWith(t =>
              {
                TraceLog.Error(TAG, "Exception registering preview app tags with Azure\n{0}", t.Exception.GetBaseException());

              }, TaskContinuationOptions.OnlyOnFaulted);

              // Old app info is always removed before the download; the tenant directory is
              // removed only for multi-tenant apps.
              AppCore.FileSys.DeleteFile (AppCore.FilePath(AppCore.APPINFO_FILE));
              if (appInfo.IsMultiTenant) 
              {
                AppCore.FileSys.DeleteDirectory(AppCore.TENANT_DIR);
                }//if

              await AppCore.FileSys.DownloadFile(AppCore.CurrentAppInfo.DownloadFile, cancelToken.Token, progressHandler);

              // Reports a cancelled download as a failure with its own message.
              if (cancelToken.IsCancellationRequested)
              {
                lblStatus.Text = "File Download was cancelled";

                return false;
              }//if 

            AppCore.PushLogDB.ResetRefreshTimeout();

            return true;

        }//SetupPreviewer

        // Returns the path of a temporary file that holds the image. It returns null for a
        // malformed URL, a web error or an IO error, and rethrows any other exception.
        // ConfigureAwait(false) is safe here because the method touches no views after the awaits.
        private async Task<string> DownloadSplashImage(string splashUrlstr, CancellationToken cancelToken = default(CancellationToken))
        {
          Uri splashUrl;
          if(!Uri.TryCreate(splashUrlstr, UriKind.RelativeOrAbsolute, out splashUrl))
          {
            TraceLog.Error(TAG,"Error Splash Url malformed - `{0}`", splashUrlstr);
            return null;
          }//if

          try{
            var request = HttpWebRequest.CreateHttp(splashUrl);
            var response = await request.GetResponseAsync().ConfigureAwait(false);

            using(var ws = response.GetResponseStream())
            {

                    var tempFile = Path.GetTempFileName();
              using(var fs = File.Create(tempFile))
              {
                await ws.CopyToAsync(fs, 4096, cancelToken).ConfigureAwait(false);
              }//using

              return tempFile;

            }//using

          }//try

          catch( Exception ex){

            var webEx = ex as WebException;

            if(webEx != null)
            {
              Uri responseUri = null;
              // A WebException may carry no response, for example on a connection failure, so the
              // response URI is logged only when one exists.
              if( webEx.Response != null)
                responseUri = webEx.Response.ResponseUri;
              TraceLog.Error(TAG, "Web Error downloading splash img - {0} {1} req:{2} resp:{3}", webEx.Status, webEx.Message, splashUrl, responseUri);
              return null;
            }//if

            TraceLog.Error(TAG,"Error downloading/writing splash img - {0} {1}", ex.GetType().Name, ex.Message);


            if(ex is IOException)
              return null;
            
            throw;
          }//catch
        }//DownloadSplashImage
      
        #endregion

    }//ChoosePreviewActivity
    
}//Namespace
