// Stand-in for the Gcm.Client package: the GCM service base and broadcast receiver (no Google servers here).
using Android.App;
using Android.Content;

namespace Gcm.Client
{
    public static class Constants
    {
        public const string IntentFromGcmMessage = "com.google.android.c2dm.intent.RECEIVE";
        public const string IntentFromGcmRegistrationCallback = "com.google.android.c2dm.intent.REGISTRATION";
        public const string ExtraRegistrationId = "registration_id";
        public const string ExtraUnregistered = "unregistered";
        public const string ExtraError = "error";
    }

    /// <summary>Dispatches GCM intents to OnRegistered / OnUnRegistered / OnMessage / OnError on a worker thread.</summary>
    public abstract class GcmServiceBase : IntentService
    {
        protected GcmServiceBase(params string[] senderIds)
        {
            SenderIds = senderIds;
        }

        public string[] SenderIds { get; }

        protected abstract void OnRegistered(Context context, string registrationId);
        protected abstract void OnUnRegistered(Context context, string registrationId);
        protected abstract void OnMessage(Context context, Intent intent);
        protected abstract void OnError(Context context, string errorId);
        protected virtual bool OnRecoverableError(Context context, string errorId) => true;

        protected override void OnHandleIntent(Intent intent)
        {
            switch (intent.Action)
            {
                case Constants.IntentFromGcmRegistrationCallback:
                    var error = intent.GetStringExtra(Constants.ExtraError);
                    var unregistered = intent.GetStringExtra(Constants.ExtraUnregistered);
                    if (error != null)
                    {
                        OnError(this, error);
                    }
                    else if (unregistered != null)
                    {
                        OnUnRegistered(this, unregistered);
                    }
                    else
                    {
                        OnRegistered(this, intent.GetStringExtra(Constants.ExtraRegistrationId));
                    }
                    break;
                case Constants.IntentFromGcmMessage:
                    OnMessage(this, intent);
                    break;
            }
        }
    }

    /// <summary>Hands a received GCM intent on to the service T (through Context.StartService).</summary>
    public abstract class GcmBroadcastReceiverBase<T> : BroadcastReceiver where T : GcmServiceBase
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var serviceIntent = new Intent(intent);
            serviceIntent.SetClass(context, typeof(T));
            context.StartService(serviceIntent);
        }
    }
}
