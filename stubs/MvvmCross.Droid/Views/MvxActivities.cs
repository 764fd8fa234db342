// Stand-in for MvvmCross's support-library activities and fragment with view models: the activity loads its view model from the request it was started with, SetContentView binding-inflates.
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Platform;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Droid.Views;

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    public class MvxAppCompatActivity<TViewModel> : Android.Support.V7.App.AppCompatActivity, IMvxBindingContextOwner, IMvxLayoutInflaterHolder
        where TViewModel : class, IMvxViewModel
    {
        public MvxAppCompatActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        public IMvxBindingContext BindingContext { get; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        /// <summary>Setting it sets the bindings' data context, then calls OnViewModelSet.</summary>
        public TViewModel ViewModel
        {
            get => DataContext as TViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        protected virtual void OnViewModelSet()
        {
        }

        /// <summary>Ensures the setup has run, then loads the view model for the request in the intent.</summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            MvxAndroidCurrentTopActivity.Touch(this);
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).EnsureInitialized();
            if (ViewModel == null)
            {
                var request = MvxViewModelRequestStore.Get(Intent, typeof(TViewModel));
                ViewModel = (TViewModel)Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request);
            }
        }

        public override void SetContentView(int layoutResID)
        {
            SetContentView(this.BindingInflate(layoutResID, null));
        }

        protected override void OnStart()
        {
            base.OnStart();
            MvxAndroidCurrentTopActivity.Touch(this);
        }

        protected override void OnResume()
        {
            base.OnResume();
            MvxAndroidCurrentTopActivity.Touch(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            MvxAndroidCurrentTopActivity.Destroyed(this);
            BindingContext.ClearAllBindings();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            MvxAndroidTask.Publish(new MvxIntentResultEventArgs(requestCode, resultCode, data));
        }
    }
}

namespace MvvmCross.Droid.Support.V4
{
    using MvvmCross.Droid.Support.V7.AppCompat;

    /// <summary>An MvxAppCompatActivity (so a FragmentActivity) that hosts MvxFragments.</summary>
    public class MvxFragmentCompatActivity<TViewModel> : MvxAppCompatActivity<TViewModel>
        where TViewModel : class, IMvxViewModel
    {
    }

    public class MvxFragment : Android.Support.V4.App.Fragment, IMvxBindingContextOwner
    {
        public MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, new FragmentInflaterHolder(this));
        }

        public IMvxBindingContext BindingContext { get; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        /// <summary>Setting it sets the bindings' data context.</summary>
        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set => DataContext = value;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            BindingContext.ClearAllBindings();
        }

        private sealed class FragmentInflaterHolder : IMvxLayoutInflaterHolder
        {
            private readonly MvxFragment _fragment;

            public FragmentInflaterHolder(MvxFragment fragment)
            {
                _fragment = fragment;
            }

            public LayoutInflater LayoutInflater => _fragment.Activity?.LayoutInflater ?? LayoutInflater.From(Application.Context);
        }
    }
}
