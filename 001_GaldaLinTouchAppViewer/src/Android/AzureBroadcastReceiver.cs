/*
 * Receives GCM messages, registration callbacks, library retries and boot-completed broadcasts and
 * passes them to GcmService through GcmBroadcastReceiverBase. Because of the Permission setting,
 * only senders that hold the GCM intents permission can deliver to it.
 */
using Gcm.Client;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace GaldaLin.TouchApp.Viewer.Android
{
    [BroadcastReceiver(Permission=Gcm.Client.Constants.PERMISSION_GCM_INTENTS)]
    [IntentFilter(new string[] { "android.intent.action.BOOT_COMPLETED" })]
    [IntentFilter(new string[] { Gcm.Client.Constants.INTENT_FROM_GCM_MESSAGE },Categories=new string[] { "@PACKAGE_NAME@" })]
    [IntentFilter(new string[] {  Gcm.Client.Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK }, Categories = new string[] { "@PACKAGE_NAME@" })]
    [IntentFilter(new string[] {   Gcm.Client.Constants.INTENT_FROM_GCM_LIBRARY_RETRY }, Categories = new string[] { "@PACKAGE_NAME@" })]
    public class AzureBroadcastReceiver : GcmBroadcastReceiverBase<GcmService>
    {
        public AzureBroadcastReceiver()
        {

        }//AzureBroadcastReceiver
    }//AzureBroadcastReceiver
}
