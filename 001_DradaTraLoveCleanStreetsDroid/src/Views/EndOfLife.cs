/*
 * Shows the end-of-life web page in a WebView inside a swipe-to-refresh layout, building the view
 * in OnViewModelSet once ViewModel can supply the Url. The chrome client drives the refresh
 * spinner from page-load progress and asks the user about location requests. The view client
 * reports each page start, so the up button appears only when the web view has history. The back
 * key and up button move back through that history, and a menu item opens the starting address
 * outside the app.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using DradaTra.Mobile.Core;
using DradaTra.Mobile.Core.ViewModels;

using static DradaTra.LoveCleanStreets.Droid.Helpers.Branding;
using Android.Support.V7.App;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.Main", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EndOfLife : LcsActionBarActivity<EndOfLifeViewModel>
    {
        #region PRIVATE VARIABLES

        private SwipeRefreshLayout _srlRefresher;
        private WebView _webView;
        private LcsWebViewClient _webViewClient;

        #endregion
        #region CONSTRUCTOR

        public EndOfLife() : base(true) { }
        #endregion
        #region ACTIVITY METHODS

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            SupportActionBar.SetDisplayShowHomeEnabled(false);
            // The up arrow starts hidden and is switched on by NavigationOccured once the web view
            // can go back.
            SupportActionBar.SetDisplayHomeAsUpEnabled(false);

            SetContentView (Resource.Layout.end_of_life);

            ProgressBar progress       = FindViewById<ProgressBar>        (Resource.Id.prgLoading);
            _srlRefresher = FindViewById<SwipeRefreshLayout>(Resource.Id.srlRefresher);

            // The lambda reads _webView when the user pulls, which is after it is assigned further
            // down.
            _srlRefresher.Refresh += ( a, b ) => { _webView.Reload(); };

            _webViewClient = new LcsWebViewClient();
            // Re-evaluated at every page start, so the arrow follows the web view's current
            // history.
            _webViewClient.NavigationOccured += (sender, e) => SupportActionBar.SetDisplayHomeAsUpEnabled(_webView.CanGoBack());

            _webView = FindViewById<WebView>(Resource.Id.webView);

            _webView.SetWebChromeClient (new LcsEndOfLifeWebChromeClient (_srlRefresher));
            _webView.SetWebViewClient(_webViewClient);

            _webView.Settings.JavaScriptCanOpenWindowsAutomatically = true;
            _webView.Settings.JavaScriptEnabled                     = true;
            _webView.Settings.SetGeolocationEnabled                 (true);

            _webView.LoadUrl(ViewModel.Url);
        }

        public override bool OnCreateOptionsMenu  (IMenu menu)
        {
            MenuInflater.Inflate  (Resource.Menu.web_page, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The result of GoBack is not checked, so with no history the up button is
                // consumed and nothing happens.
                case Android.Resource.Id.Home:
                    // Respect back button presses while the web view has focus
						GoBack();
                    return true;
                case Resource.Id.menu_open:

                    // Opens ViewModel.Url, the starting address, not the page currently shown.
                    var uri =Android.Net.Uri.Parse(ViewModel.Url);
                    var intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);

                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override bool OnKeyDown (Keycode keyCode, KeyEvent e)
        {
            // Back is always consumed here and never passed to the base handling: it steps back in
            // the web history when possible and otherwise does nothing.
            if (keyCode == Keycode.Back)
            {
                GoBack ();
                return true;
            }

            return base.OnKeyDown (keyCode, e);
        }

        private bool GoBack()
        {
            if (_webView.CanGoBack())
            {
                _webView.GoBack();
                return true;
            }
            return false;
        }

        #endregion
    }

    #region WEB HELPERS

    /// <summary>
    /// Turns page-load progress into the swipe layout's refresh spinner. Every progress report
    /// turns it on and the report of 100 turns it off, so a load started by the page itself also
    /// shows the spinner. The location prompt uses the swipe layout's Context.
    /// </summary>
    public class LcsEndOfLifeWebChromeClient : WebChromeClient
    {
        #region PRIVATE VARIABLES

        private readonly SwipeRefreshLayout _refresh;

        #endregion
        #region CONSTRUCTOR

        public LcsEndOfLifeWebChromeClient (SwipeRefreshLayout refresh)
        {
            _refresh = refresh;
        }

        #endregion
        #region SUPERCLASS METHODS

        public override void OnProgressChanged (WebView view, int newProgress)
        {
            _refresh.Refreshing = true;

            if (newProgress == 100)
                _refresh.Refreshing = false;

            base.OnProgressChanged (view, newProgress);
        }

        public override void OnGeolocationPermissionsShowPrompt(String origin, GeolocationPermissions.ICallback callback)
        {
            // The page's origin gets the location only when the user allows it, for this page only.
            new Android.App.AlertDialog.Builder(_refresh.Context)
                .SetMessage(origin + " wants to use your location.")
                .SetPositiveButton("Allow", (s, e) => callback.Invoke(origin, true, false))
                .SetNegativeButton("Don't allow", (s, e) => callback.Invoke(origin, false, false))
                .Show();
        }

        #endregion
    }

    #endregion
}
