// Stand-in for MvvmCross's Android view presenter and views container: a view-model request becomes an intent for its activity, and the request is handed to the new activity.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace MvvmCross.Droid.Views
{
    public interface IMvxAndroidViewPresenter
    {
        void Show(MvxViewModelRequest request);

        void ChangePresentation(MvxPresentationHint hint);
    }

    /// <summary>View model type to activity type; filled by setup from the app assembly.</summary>
    public interface IMvxAndroidViewsContainer
    {
        /// <summary>The activity type for the view model type; throws when there is none.</summary>
        Type GetViewType(Type viewModelType);
    }

    internal sealed class MvxAndroidViewsContainer : IMvxAndroidViewsContainer
    {
        private readonly Dictionary<Type, Type> _views = new Dictionary<Type, Type>();

        public void Add(Type viewModelType, Type viewType)
        {
            lock (_views)
            {
                _views[viewModelType] = viewType;
            }
        }

        public Type GetViewType(Type viewModelType)
        {
            lock (_views)
            {
                if (viewModelType != null && _views.TryGetValue(viewModelType, out var viewType))
                {
                    return viewType;
                }
            }
            throw new KeyNotFoundException("No view for " + viewModelType?.Name);
        }
    }

    /// <summary>Keeps each shown request under a key that travels in the intent's extras.</summary>
    internal static class MvxViewModelRequestStore
    {
        public const string ExtraName = "MvxLaunchData";

        private static readonly ConcurrentDictionary<string, MvxViewModelRequest> Requests = new ConcurrentDictionary<string, MvxViewModelRequest>();

        public static void Put(Intent intent, MvxViewModelRequest request)
        {
            var key = Guid.NewGuid().ToString("N");
            Requests[key] = request;
            intent.PutExtra(ExtraName, key);
        }

        /// <summary>The request the activity was started with, or a plain request for its view model type.</summary>
        public static MvxViewModelRequest Get(Intent intent, Type defaultViewModelType)
        {
            var key = intent?.GetStringExtra(ExtraName);
            return key != null && Requests.TryGetValue(key, out var request) ? request : new MvxViewModelRequest(defaultViewModelType);
        }
    }

    public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        /// <summary>The current top activity, or null.</summary>
        protected Activity Activity => Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        public virtual void Show(MvxViewModelRequest request)
        {
            Show(CreateIntentForRequest(request));
        }

        /// <summary>Starts the intent from the top activity, or with NewTask from the application context.</summary>
        protected virtual void Show(Intent intent)
        {
            var activity = Activity;
            if (activity == null || activity.IsFinishing)
            {
                intent.AddFlags(ActivityFlags.NewTask);
                Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext.StartActivity(intent);
                return;
            }
            activity.StartActivity(intent);
        }

        protected virtual Intent CreateIntentForRequest(MvxViewModelRequest request)
        {
            var viewType = Mvx.Resolve<IMvxAndroidViewsContainer>().GetViewType(request.ViewModelType);
            var intent = new Intent(Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext, viewType);
            MvxViewModelRequestStore.Put(intent, request);
            return intent;
        }

        public virtual void ChangePresentation(MvxPresentationHint hint)
        {
        }
    }
}
