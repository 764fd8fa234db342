/*
 * Declares the receiver that the Gcm.Client base class uses for GCM receive, registration and
 * retry broadcasts addressed to this package, accepting them only from senders holding the c2dm
 * SEND permission, with PushHandlerService as its service type.
 */
using Android.App;
using Android.Content;
using static DradaTra.LoveCleanStreets.Droid.Helpers.Branding;

namespace DradaTra.LoveCleanStreets.Droid.Receivers
{
    [BroadcastReceiver(Permission = "com.google.android.c2dm.permission.SEND")]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" }, Categories = new[] { "@PACKAGE_NAME@" })]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.REGISTRATION" }, Categories = new[] { "@PACKAGE_NAME@" })]
    [IntentFilter(new[] { "com.google.android.gcm.intent.RETRY" }, Categories = new[] { "@PACKAGE_NAME@" })]
    public class PushNotificationBroadcastReceiver : Gcm.Client.GcmBroadcastReceiverBase<PushHandlerService>
    {
        public const string TAG = "BroadcastReceiver-GCM";
        public static string[] SENDER_IDS = new[] { Configuration.GcmProjectId };
    }
}
