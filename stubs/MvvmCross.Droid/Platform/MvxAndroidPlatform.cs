// Stand-in for MvvmCross's Android platform services: globals, the current top activity, the main-thread/view dispatcher and MvxAndroidTask (activity results).
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;

namespace MvvmCross.Platform.Droid
{
    /// <summary>Request codes used by the Android tasks (VideoChooser, PictureChooser).</summary>
    public enum MvxIntentRequestCode
    {
        PickFromFile = 30001,
        PickFromCamera = 30002
    }
}

namespace MvvmCross.Platform.Droid.Platform
{
    public interface IMvxAndroidGlobals
    {
        Context ApplicationContext { get; }
    }

    public interface IMvxAndroidCurrentTopActivity
    {
        /// <summary>The Mvx activity created, started or resumed last and not destroyed since, or null.</summary>
        Activity Activity { get; }
    }

    internal sealed class MvxAndroidGlobals : IMvxAndroidGlobals
    {
        public MvxAndroidGlobals(Context applicationContext, string executableNamespace, Assembly executableAssembly)
        {
            ApplicationContext = applicationContext;
            ExecutableNamespace = executableNamespace;
            ExecutableAssembly = executableAssembly;
        }

        public string ExecutableNamespace { get; }

        public Assembly ExecutableAssembly { get; }

        public Context ApplicationContext { get; }
    }

    /// <summary>Fed by the Mvx activities' lifecycle (OnCreate, OnStart, OnResume, OnDestroy).</summary>
    internal sealed class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        public static readonly MvxAndroidCurrentTopActivity Instance = new MvxAndroidCurrentTopActivity();

        private volatile Activity _activity;

        public Activity Activity
        {
            get
            {
                var activity = _activity;
                return activity == null || activity.IsDestroyed ? null : activity;
            }
        }

        public static void Touch(Activity activity) => Instance._activity = activity;

        public static void Destroyed(Activity activity)
        {
            if (Instance._activity == activity)
            {
                Instance._activity = null;
            }
        }
    }

    /// <summary>Runs actions on Android's main Looper: inline when already there, else posted.</summary>
    internal static class MvxMainThread
    {
        public static void Run(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                action();
            }
            else
            {
                new Handler(Looper.MainLooper).Post(action);
            }
        }
    }

    /// <summary>IMvxViewDispatcher/IMvxMainThreadDispatcher: hands requests and hints to the presenter on the main thread.</summary>
    internal sealed class MvxAndroidViewDispatcher : IMvxViewDispatcher
    {
        public bool RequestMainThreadAction(Action action)
        {
            MvxMainThread.Run(action);
            return true;
        }

        public bool ShowViewModel(MvxViewModelRequest request)
        {
            return RequestMainThreadAction(() => Mvx.Resolve<IMvxAndroidViewPresenter>().Show(request));
        }

        public bool ChangePresentation(MvxPresentationHint hint)
        {
            return RequestMainThreadAction(() => Mvx.Resolve<IMvxAndroidViewPresenter>().ChangePresentation(hint));
        }
    }
}

namespace MvvmCross.Platform.Droid.Views
{
    using MvvmCross.Platform.Droid.Platform;

    public class MvxIntentResultEventArgs : EventArgs
    {
        public MvxIntentResultEventArgs(int requestCode, Result resultCode, Intent data)
        {
            RequestCode = requestCode;
            ResultCode = resultCode;
            Data = data;
        }

        public int RequestCode { get; }

        public Result ResultCode { get; }

        public Intent Data { get; }
    }

    /// <summary>
    /// Starts an activity for a result from the current top activity; the Mvx activity's OnActivityResult
    /// hands the result back, and ProcessMvxIntentResult sees every result until its own code arrives.
    /// </summary>
    public abstract class MvxAndroidTask
    {
        internal static event EventHandler<MvxIntentResultEventArgs> Results;

        private int? _pendingRequestCode;

        internal static void Publish(MvxIntentResultEventArgs result) => Results?.Invoke(null, result);

        protected void StartActivityForResult(int requestCode, Intent intent)
        {
            var activity = MvxAndroidCurrentTopActivity.Instance.Activity ?? throw new InvalidOperationException("No current activity to start the request from");
            if (_pendingRequestCode == null)
            {
                Results += OnResult;
            }
            _pendingRequestCode = requestCode;
            activity.RunOnUiThread(() => activity.StartActivityForResult(intent, requestCode));
        }

        protected abstract void ProcessMvxIntentResult(MvxIntentResultEventArgs result);

        private void OnResult(object sender, MvxIntentResultEventArgs result)
        {
            if (result.RequestCode == _pendingRequestCode)
            {
                Results -= OnResult;
                _pendingRequestCode = null;
            }
            ProcessMvxIntentResult(result);
        }
    }
}
