/*
 * Base fragment for screens whose view model is T: OnStart gives the layout_root view the default
 * or gradient background, and OnPause saves the app state through IStateService before the base
 * pause runs.
 */
using Android.OS;
using Android.App;

using Android.Views;
using Android.Content;

using DradaTra.Mobile.Core.Services;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using DradaTra.Mobile.Core.ViewModels;
using MvvmCross.Droid.Support.V4;

namespace DradaTra.LoveCleanStreets.Droid
{
    public class LcsFragment<T> : MvxFragment where T : BaseViewModel
    {
        #region Fields

        private readonly bool _showDefaultBackground;

        #endregion

        #region Constructor

        public LcsFragment(bool showDefaultBackground = true)
        {
            _showDefaultBackground = showDefaultBackground;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Casts the MvvmCross ViewModel to T; a view model of another type throws
        /// InvalidCastException.
        /// </summary>
        public T MyViewModel
        {
            get
            {
                return (T)ViewModel;
            }
            set
            {
                ViewModel = value;
            }
        }

        #endregion

        #region Overrides

        public override void OnStart()
        {
            base.OnStart();
            // A layout without a layout_root view is left unchanged.
            var layoutRoot = View.FindViewById<ViewGroup>(Resource.Id.layout_root);
            if (layoutRoot != null)
            {
                layoutRoot.SetBackgroundResource(_showDefaultBackground ? Resource.Drawable.layout_background : Resource.Drawable.gradient);
            }
        }

        public override void OnPause()
        {
            // Run, unlike Start, executes the lambda on the calling thread, so SaveState completes
            // before base.OnPause.
            new Java.Lang.Thread(() =>
            {
                Mvx.Resolve<IStateService>().SaveState();
            }).Run();
            base.OnPause();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Passing true makes GetValue follow a resource reference to its final value before Float
        /// is read.
        /// </summary>
        protected float GetFloatResource(int ResourceCode)
        {
            var typedValue = new Android.Util.TypedValue();
            Resources.GetValue(ResourceCode, typedValue, true);
            return typedValue.Float;
        }
        #endregion
    }

}
