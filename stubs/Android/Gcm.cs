// Stand-in for the Gcm.Client package: the GCM service base and broadcast receiver, with registration handed on to the app's own service (no Google servers here).
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Provider;

namespace Gcm.Client
{
    public static class Constants
    {
        public const string IntentFromGcmMessage = "com.google.android.c2dm.intent.RECEIVE";
        public const string IntentFromGcmRegistrationCallback = "com.google.android.c2dm.intent.REGISTRATION";
        public const string IntentFromGcmLibraryRetry = "com.google.android.gcm.intent.RETRY";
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

    public static class GcmClient
    {
        public static void CheckDevice(Context context) { }

        public static void CheckManifest(Context context) { }

        /// <summary>Registers at once: the app's GcmServiceBase gets a REGISTRATION intent with an id derived from the device id.</summary>
        public static void Register(Context context, params string[] senderIds)
        {
            var registrationId = "gcm-" + Settings.Secure.GetString(context.ContentResolver, Settings.Secure.AndroidId);
            var intent = new Intent(Constants.IntentFromGcmRegistrationCallback).PutExtra(Constants.ExtraRegistrationId, registrationId);
            Deliver(context, intent);
            _registrationId = registrationId;
        }

        public static void UnRegister(Context context)
        {
            if (_registrationId == null)
            {
                return;
            }
            Deliver(context, new Intent(Constants.IntentFromGcmRegistrationCallback).PutExtra(Constants.ExtraUnregistered, _registrationId));
            _registrationId = null;
        }

        public static bool IsRegistered(Context context) => _registrationId != null;

        public static string GetRegistrationId(Context context) => _registrationId ?? string.Empty;

        private static string _registrationId;

        private static void Deliver(Context context, Intent intent)
        {
            var service = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => !t.IsAbstract && typeof(GcmServiceBase).IsAssignableFrom(t));
            if (service != null)
            {
                intent.SetClass(context, service);
                context.StartService(intent);
            }
        }
    }
}
