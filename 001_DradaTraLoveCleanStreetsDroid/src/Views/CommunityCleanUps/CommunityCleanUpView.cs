/*
 * Displays one community clean-up and swaps between a spinner and its content scroll view
 * according to the view model's CommunityCleanUp.Loading flag. An MvvmCross binding pushes that
 * flag into the Loading property. Each resume calls ViewModel.Shown().
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using Android.Views.InputMethods;

using DradaTra.Mobile.Core;
using DradaTra.Mobile.Core.DataModels.CommunityCleanUps;
using DradaTra.Mobile.Core.ViewModels;

using static DradaTra.LoveCleanStreets.Droid.Helpers.Branding;
using DradaTra.LoveCleanStreets.Droid.Helpers.Cross;
using MvvmCross.Binding.BindingContext;
using Android.Support.V7.App;

namespace DradaTra.LoveCleanStreets.Droid.Views.CommunityCleanUps
{
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CommunityCleanUpView : LcsActionBarActivity<CommunityCleanUpViewModel>
    {
        #region PRIVATE VARIABLES

        private ScrollView _wrapper;
        private ProgressBar _progress;

        #endregion
        #region PUBLIC PROPERTIES

        /// <summary>
        /// The setter only changes visibility and stores nothing, while the getter reads the view
        /// model directly. A null CommunityCleanUp or a true value shows the spinner and hides the
        /// content.
        /// </summary>
        public bool Loading
        {
            get
            {
                return ViewModel.CommunityCleanUp.Loading;
            }
            set
            {
                if (ViewModel.CommunityCleanUp == null || value)
                {
                    _wrapper.Visibility = ViewStates.Gone;
                    _progress.Visibility = ViewStates.Visible;
                }
                else
                {
                    _progress.Visibility = ViewStates.Gone;
                    _wrapper.Visibility = ViewStates.Visible;
                }
            }
        }

        #endregion
        #region CONSTRUCTOR

        public CommunityCleanUpView() : base(true) { }
        #endregion
        #region ACTIVITY METHODS

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.community_clean_up);

            Title = ViewModel.Language_PageTitle;

            _wrapper = FindViewById<ScrollView>(Resource.Id.svWrapper);
            _progress = FindViewById<ProgressBar>(Resource.Id.prgLoading);

            // Binding after the views are found matters, because applying the set writes the
            // current value into Loading, whose setter uses _wrapper and _progress.
            var set = this.CreateBindingSet<CommunityCleanUpView, CommunityCleanUpViewModel>();
            set.Bind(this).For(v => v.Loading).To(vm => vm.CommunityCleanUp.Loading);
            set.Apply();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Runs on every return to the screen, not only the first.
            ViewModel.Shown();
        }

        #endregion
    }
}
