/*
 * Lists community clean-ups inside a swipe-to-refresh layout. It calls the view model's
 * RefreshAsync both on a user's pull and once when the screen is first created, and stops the
 * spinner after each refresh finishes.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Widget;

using DradaTra.Mobile.Core;
using DradaTra.Mobile.Core.ViewModels;

using static DradaTra.LoveCleanStreets.Droid.Helpers.Branding;
using MvvmCross.Binding.BindingContext;
using Android.Support.V7.App;

namespace DradaTra.LoveCleanStreets.Droid.Views.CommunityCleanUps
{
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CommunityCleanUpsView : LcsActionBarActivity<CommunityCleanUpsViewModel>
    {
        #region PRIVATE VARIABLES

        private SwipeRefreshLayout _refresher;

        #endregion
        #region CONSTRUCTOR

        public CommunityCleanUpsView() : base(true) { }
        #endregion
        #region ACTIVITY METHODS

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.community_clean_ups);

            Title = ViewModel.Language_PageTitle;

            SupportActionBar.SetDisplayShowHomeEnabled(false);

            _refresher = FindViewById<SwipeRefreshLayout>(Resource.Id.refresher);
            _refresher.SetColorScheme(Resource.Color.green_strong_dark, Resource.Color.turqoise_dark, Resource.Color.green_strong_dark, Resource.Color.turqoise_dark);
            _refresher.Refresh += Refresh;

            // Posted so it runs after the layout is attached; setting Refreshing in code does not
            // raise the Refresh event, so the handler is called directly for the first load.
            _refresher.Post(() => { _refresher.Refreshing = true; Refresh(this, EventArgs.Empty); });
        }

        /// <summary>
        /// async void because it is an event handler; the spinner is cleared only after
        /// RefreshAsync completes.
        /// </summary>
        private async void Refresh(object sender, EventArgs e)
        {
            await ViewModel.CommunityCleanUps.RefreshAsync();

            _refresher.Refreshing = false;
        }

        #endregion
    }
}
