/*
 * Runs the screen where a report's position is chosen. After the view model is attached, it finds
 * its views, passes the GPS status control's choice to the view model and listens to the view
 * model's property changes. A new position starts an address lookup. A new nearby list switches
 * between the nearby panel and its empty label. Turning off the address search collapses the
 * search action view. The options menu adds a locate item that runs GpsLocation and a search view
 * whose submitted query runs AddressSearch. OnDestroy detaches the handler and stops the view
 * model.
 */
using System.ComponentModel;
using Android.App;
using Android.Content.PM;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using DradaTra.LoveCleanStreets.Droid.Controls;
using DradaTra.LoveCleanStreets.Droid.Helpers;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.ViewModels;
using MvvmCross.Platform;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// First step of a report: the position from a GPS fix or the address search in the action
    /// bar, the address found there, and the reports and assets near it.
    /// </summary>
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Location : LcsActionBarActivity<LocationViewModel>
    {
        /// <summary>
        /// These views are looked up once in OnViewModelSet and reused by the property-change
        /// handlers.
        /// </summary>
        private GpsStatusView _gpsStatus;
        private TextView _txtAddress;
        private View _lblNoNearby;
        private View _llNearby;
        /// <summary>
        /// These stay null until OnCreateOptionsMenu has run.
        /// </summary>
        private IMenuItem _searchItem;
        private SearchView _searchView;

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            Title = ViewModel.Language_PageTitle;
            SetContentView(Resource.Layout.location);

            _gpsStatus = FindViewById<GpsStatusView>(Resource.Id.gpsStatus);
            // The control's value is only passed on when it raises its event, so the view model
            // keeps its own value until the first change.
            _gpsStatus.UseEstimatedLocationChanged += (s, e) => ViewModel.UseEstimatedLocation = _gpsStatus.UseEstimatedLocation;
            _txtAddress = FindViewById<TextView>(Resource.Id.txtAddress);
            _lblNoNearby = FindViewById<View>(Resource.Id.lblNoNearby);
            _llNearby = FindViewById<View>(Resource.Id.llNearby);

            // Detached again in OnDestroy, so the view model stops holding and calling into a
            // destroyed activity.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            // A report that already has a position sets it before this screen listens.
            if (ViewModel.Location != null)
            {
                ShowAddress();
                ShowNearby();
            }
        }

        protected override void OnDestroy()
        {
            // Unsubscribes before Stop, so any change raised while stopping no longer reaches this
            // screen's views.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.Stop();
            base.OnDestroy();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.location, menu);
            // The menu titles come from the view model's language texts rather than from the menu
            // resource.
            menu.FindItem(Resource.Id.action_locate).SetTitle(ViewModel.Language_AppBar_LocateMe);

            _searchItem = menu.FindItem(Resource.Id.action_search).SetTitle(ViewModel.Language_AppBar_Find);
            MenuItemCompat.SetOnActionExpandListener(_searchItem, new SearchViewExpandListener());
            _searchView = (SearchView)MenuItemCompat.GetActionView(_searchItem);
            _searchView.SetOnQueryTextFocusChangeListener(new SearchViewQueryTextFocusListener(_searchItem, false, _searchView));
            // Submitted queries go to SearchView_QueryTextSubmit below.
            _searchView.QueryTextSubmit += SearchView_QueryTextSubmit;

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// "Locate me" asks for a new fix; the search item is left to open its SearchView.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_locate)
            {
                ViewModel.Commands["GpsLocation"].Execute(null);
                // Returning true marks the tap as handled, so the base class does not process it
                // as well.
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void SearchView_QueryTextSubmit(object sender, SearchView.QueryTextSubmitEventArgs e)
        {
            // Marks the submit as handled, so the SearchView skips its default action, and drops
            // focus before the search command starts.
            e.Handled = true;
            _searchView.ClearFocus();
            ViewModel.Commands["AddressSearch"].Execute(e.Query);
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(LocationViewModel.Location):
                    // Property changes can arrive off the UI thread, so each view update is posted
                    // with RunOnUiThread.
                    RunOnUiThread(ShowAddress);
                    break;
                case nameof(LocationViewModel.ListEntries):
                    RunOnUiThread(ShowNearby);
                    break;
                case nameof(LocationViewModel.ShowAddressSearch):
                    // A GPS search closes the address search.
                    if (!ViewModel.ShowAddressSearch && _searchItem != null)
                    {
                        // _searchItem is null until the options menu exists, which is why the
                        // condition above checks it before collapsing.
                        RunOnUiThread(() => MenuItemCompat.CollapseActionView(_searchItem));
                    }
                    break;
            }
        }

        /// <summary>
        /// Looks up the address of the position; an answer for a position since replaced is dropped.
        /// </summary>
        private async void ShowAddress()
        {
            // The position is captured before the await so the answer can be checked against
            // whatever position is current when it arrives.
            var location = ViewModel.Location;
            if (location == null)
            {
                // With no position, the address text is left as it was.
                return;
            }

            _txtAddress.Text = ViewModel.Language_PinDropUpdating;
            var found = await Mvx.Resolve<IGeocoderService>().GetAddressAsync(location);
            // Example: a lookup for position A is running and the user moves to B. When A's answer
            // arrives it no longer matches, so the text stays with B's lookup.
            if (location == ViewModel.Location)
            {
                // A null or empty address shows the unknown-address text instead.
                _txtAddress.Text = string.IsNullOrEmpty(found.Address) ? ViewModel.Language_UnknownAddress : found.Address;
            }
        }

        private void ShowNearby()
        {
            var show = ViewModel.ShowDetailsTable;
            // ShowDetailsTable chooses between the two views; exactly one of them is visible after
            // each call.
            _llNearby.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
            _lblNoNearby.Visibility = show ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
