// Stand-in for Xamarin.Android's Android.App application, activity and service classes: state and lifecycle hooks that a pluggable device (Application.Host) drives through the Perform* methods.
using System;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// What the stand-in hands on to the device: the device implements it and sets Application.Host.
    /// The stand-in never runs lifecycles itself.
    /// </summary>
    public interface IAndroidHost
    {
        /// <summary>An activity start (explicit: intent.Component.Type; else implicit); requestCode is set for StartActivityForResult.</summary>
        void StartActivity(Context from, Intent intent, int? requestCode);

        /// <summary>Finish() was called: the device destroys the activity and delivers its ResultCode/ResultData.</summary>
        void FinishActivity(Activity activity);

        void StartService(Context from, Intent intent);
        void ShowDialog(Dialog dialog);
        void DismissDialog(Dialog dialog);
        void ShowToast(Toast toast);
        void Notify(int id, Notification notification);

        /// <summary>The device answers later through activity.OnRequestPermissionsResult(...).</summary>
        void RequestPermissions(Activity activity, string[] permissions, int requestCode);

        Permission CheckSelfPermission(string permission);

        /// <summary>Whether some activity on the device handles this implicit intent.</summary>
        bool CanResolveActivity(Intent intent);
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    public enum ActivityState
    {
        Initialized,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed
    }

    public class Application : ContextWrapper
    {
        private static Application _current;

        public Application()
        {
            _current = this;
        }

        public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            _current = this;
        }

        /// <summary>The application context (the last Application created).</summary>
        public static Context Context => _current;

        /// <summary>The device; null means nothing is shown and starts are dropped.</summary>
        public static IAndroidHost Host { get; set; }

        public override Context ApplicationContext => this;

        public virtual void OnCreate() { }
    }

    public class Activity : ContextWrapper
    {
        private string _title;
        private LayoutInflater _inflater;
        private bool _backTracking;

        public Activity()
        {
            Window = new Window(this);
        }

        public Intent Intent { get; set; }
        public Window Window { get; }
        public ActivityState State { get; private set; }
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed => State == ActivityState.Destroyed;

        /// <summary>The result the device hands to the caller's OnActivityResult.</summary>
        public Result ResultCode { get; private set; } = Result.Canceled;
        public Intent ResultData { get; private set; }

        /// <summary>The menu built by PerformCreateOptionsMenu, or null.</summary>
        public IMenu OptionsMenu { get; private set; }

        public string Title
        {
            get => _title ?? (_title = DefaultTitle());
            set => _title = value;
        }

        public virtual LayoutInflater LayoutInflater => _inflater ?? (_inflater = new LayoutInflater(this));
        public virtual MenuInflater MenuInflater => new MenuInflater(this);

        public override Java.Lang.Object GetSystemService(string name)
        {
            return name == LayoutInflaterService ? LayoutInflater : base.GetSystemService(name);
        }

        private string DefaultTitle()
        {
            var label = GetType().GetCustomAttribute<ActivityAttribute>()?.Label;
            var id = ResourceTable.ResolveReference(label);
            try
            {
                return id != 0 ? Resources.GetString(id) : label;
            }
            catch (Resources.NotFoundException)
            {
                return label;
            }
        }

        #region Content

        public virtual void SetContentView(int layoutResID)
        {
            Window.ContentFrame.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Window.ContentFrame, true);
        }

        public virtual void SetContentView(View view)
        {
            Window.ContentFrame.RemoveAllViews();
            Window.ContentFrame.AddView(view);
        }

        public virtual View FindViewById(int id) => Window.DecorView.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public void RunOnUiThread(Action action) => Looper.MainLooper.RunOrPost(action);

        #endregion

        #region Navigation

        public virtual void StartActivityForResult(Intent intent, int requestCode) => Application.Host?.StartActivity(this, intent, requestCode);

        public virtual void Finish()
        {
            if (IsFinishing)
            {
                return;
            }
            IsFinishing = true;
            Application.Host?.FinishActivity(this);
        }

        public void RequestPermissions(string[] permissions, int requestCode) => Application.Host?.RequestPermissions(this, permissions, requestCode);

        #endregion

        #region Lifecycle callbacks

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void OnBackPressed() => Finish();
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        /// <summary>
        /// In this stub OnBackPressed runs straight after OnKeyDown (see PerformBackPressed) with
        /// no key-up step; on Android, onKeyDown only starts tracking the Back key and
        /// onBackPressed runs from onKeyUp.
        /// </summary>
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                _backTracking = true;
                return true;
            }
            return false;
        }

        #endregion

        #region Device entry points

        public void PerformCreate(Bundle savedInstanceState)
        {
            State = ActivityState.Created;
            OnCreate(savedInstanceState);
        }

        public void PerformStart()
        {
            State = ActivityState.Started;
            OnStart();
        }

        /// <summary>OnRestart then OnStart, for an activity coming back from Stopped.</summary>
        public void PerformRestart()
        {
            OnRestart();
            PerformStart();
        }

        public void PerformResume()
        {
            State = ActivityState.Resumed;
            OnResume();
        }

        public void PerformPause()
        {
            State = ActivityState.Paused;
            OnPause();
        }

        public void PerformStop()
        {
            State = ActivityState.Stopped;
            OnStop();
        }

        public void PerformDestroy()
        {
            State = ActivityState.Destroyed;
            OnDestroy();
        }

        public void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        public void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        /// <summary>The Back key: OnKeyDown, then OnBackPressed when the base class tracked it.</summary>
        public void PerformBackPressed()
        {
            _backTracking = false;
            OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back));
            if (_backTracking)
            {
                _backTracking = false;
                OnBackPressed();
            }
        }

        /// <summary>Builds the options menu (OnCreateOptionsMenu + OnPrepareOptionsMenu); null when not shown.</summary>
        public IMenu PerformCreateOptionsMenu()
        {
            var menu = new OptionsMenu(this);
            OptionsMenu = OnCreateOptionsMenu(menu) && OnPrepareOptionsMenu(menu) ? menu : null;
            return OptionsMenu;
        }

        /// <summary>Selects a menu item (use OptionsMenu.FindItem(id), or an item with Android.Resource.Id.Home for "up").</summary>
        public bool PerformOptionsItemSelected(IMenuItem item) => OnOptionsItemSelected(item);

        public bool PerformOptionsItemSelected(int itemId) => OnOptionsItemSelected(OptionsMenu?.FindItem(itemId) ?? new OptionsMenuItem(itemId, null));

        #endregion
    }

    public abstract class Service : ContextWrapper
    {
        private bool _created;
        private int _startId;

        protected Service() { }

        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        /// <summary>Device entry point for StartService: OnCreate once, then OnStartCommand.</summary>
        public StartCommandResult PerformStartCommand(Intent intent)
        {
            if (!_created)
            {
                _created = true;
                OnCreate();
            }
            // Flags are always 0 here, unlike Android, which can pass Redelivery or Retry to a
            // restarted service.
            return OnStartCommand(intent, 0, ++_startId);
        }
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        Sticky = 1,
        RedeliverIntent = 3
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2
    }

    /// <summary>Handles each started intent on a worker thread, one at a time.</summary>
    public abstract class IntentService : Service
    {
        private readonly object _gate = new object();

        protected IntentService() { }

        /// <summary>The work queued so far; the device or tests may await it.</summary>
        public Task PendingWork { get; private set; } = Task.CompletedTask;

        protected abstract void OnHandleIntent(Intent intent);

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            lock (_gate)
            {
                PendingWork = PendingWork.ContinueWith(_ => OnHandleIntent(intent), TaskScheduler.Default);
            }
            // NotSticky matches Android's IntentService without intent redelivery, but this stub
            // never stops the service once the queue is empty, unlike Android, which calls
            // stopSelf after handling each intent.
            return StartCommandResult.NotSticky;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        NoCreate = 0x20000000,
        CancelCurrent = 0x10000000,
        UpdateCurrent = 0x8000000
    }

    /// <summary>Keeps an intent to start later; Send() starts it (the device calls it on a notification tap).</summary>
    public class PendingIntent : Java.Lang.Object
    {
        private bool _cancelled;

        private PendingIntent(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            Context = context;
            RequestCode = requestCode;
            Intent = intent;
            Flags = flags;
        }

        public Context Context { get; }
        public int RequestCode { get; }
        public Intent Intent { get; }
        public PendingIntentFlags Flags { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // Each call builds a new PendingIntent and the flags matter only to Send; on Android,
            // NoCreate returns null when no matching intent exists, and CancelCurrent and
            // UpdateCurrent act on an existing match.
            return new PendingIntent(context, requestCode, intent, flags);
        }

        public void Send()
        {
            if (_cancelled)
            {
                // Android throws PendingIntent.CanceledException here, not
                // InvalidOperationException.
                throw new InvalidOperationException("PendingIntent was cancelled");
            }
            if (Flags.HasFlag(PendingIntentFlags.OneShot))
            {
                _cancelled = true;
            }
            Context.StartActivity(new Intent(Intent));
        }
    }

    [Flags]
    public enum NotificationDefaults
    {
        All = -1,
        Sound = 1,
        Vibrate = 2,
        Lights = 4
    }

    public class Notification : Java.Lang.Object
    {
        public string ContentTitle { get; set; }
        public string ContentText { get; set; }
        public int SmallIcon { get; set; }
        public Android.Graphics.Bitmap LargeIcon { get; set; }
        public PendingIntent ContentIntent { get; set; }
        public NotificationDefaults Defaults { get; set; }
        public bool AutoCancel { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Shared = new NotificationManager();

        public void Notify(int id, Notification notification) => Application.Host?.Notify(id, notification);
    }
}
