using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Graphics;
using Android.Support.V4.Widget;

using DradaTra.Mobile.Core;
using DradaTra.Mobile.Core.ViewModels;

using static DradaTra.LoveCleanStreets.Droid.Helpers.Branding;
using Android.Support.V7.App;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class WebPage : LcsActionBarActivity<WebPageViewModel>
    {
        #region PRIVATE VARIABLES

        private WebView _webView;

        #endregion
        #region CONSTRUCTOR

        public WebPage() : base(true) { }

        #endregion
        #region ACTIVITY METHODS

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            Title = string.Empty;

            SupportActionBar.SetDisplayShowHomeEnabled(false);
            // Unlike in EndOfLife, the up arrow is always shown here, as it either steps back or
            // closes the screen.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            SetContentView(Resource.Layout.web_view);

            ProgressBar progress = FindViewById<ProgressBar>(Resource.Id.prgLoading);
            _webView = FindViewById<WebView>(Resource.Id.webView);

            _webView.SetWebChromeClient(new LcsWebChromeClient(progress));
            _webView.SetWebViewClient(new LcsWebViewClient());

            _webView.Settings.JavaScriptCanOpenWindowsAutomatically = true;
            _webView.Settings.JavaScriptEnabled = true;
            _webView.Settings.SetGeolocationEnabled(true);

            _webView.LoadUrl(ViewModel.Url);
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Back is consumed only when the web view actually stepped back; otherwise the default
            // back handling runs.
            if (keyCode == Keycode.Back && GoBack())
            {
                return true;
            }

            return base.OnKeyDown(keyCode, e);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.web_page, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // Respect back button presses while the web view has focus
                    if (!GoBack())
                    {
                        // With no history left, the up button acts like the device back button.
                        base.OnBackPressed();
                    }

                    return true;
                case Resource.Id.menu_open:
                    // Opens the page's address in the device's browser, outside the app.
                    StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(ViewModel.Url)));
                    return true;
            }
            return base.OnOptionsItemSelected(item);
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

    public class LcsWebChromeClient : WebChromeClient
    {
        #region PRIVATE VARIABLES

        private readonly ProgressBar _progressBar;

        #endregion
        #region CONSTRUCTOR

        public LcsWebChromeClient(ProgressBar progressBar)
        {
            _progressBar = progressBar;
        }

        #endregion
        #region SUPERCLASS METHODS

        /// <summary>
        /// Example: reports of 40 and then 100 show the bar at 40, then set it to 100 and hide it;
        /// the next load shows it again from its first report.
        /// </summary>
        public override void OnProgressChanged(WebView view, int newProgress)
        {
            if (_progressBar.Visibility != ViewStates.Visible)
                _progressBar.Visibility = ViewStates.Visible;

            _progressBar.Progress = newProgress;

            if (newProgress == 100)
                _progressBar.Visibility = ViewStates.Gone;

            base.OnProgressChanged(view, newProgress);
        }

        public override void OnGeolocationPermissionsShowPrompt(String origin, GeolocationPermissions.ICallback callback)
        {
            // The page's origin gets the location only when the user allows it, for this page only.
            new Android.App.AlertDialog.Builder(_progressBar.Context)
                .SetMessage(origin + " wants to use your location.")
                .SetPositiveButton("Allow", (s, e) => callback.Invoke(origin, true, false))
                .SetNegativeButton("Don't allow", (s, e) => callback.Invoke(origin, false, false))
                .Show();
        }

        #endregion
    }

    public class LcsWebViewClient : WebViewClient
    {
        #region SUPERCLASS METHODS

        public event EventHandler NavigationOccured;

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            if (url.StartsWith("intent://"))
            {
                try
                {
                    // A parse failure lands in the empty catch and the URL falls through to normal
                    // loading, as does a null intent.
                    Intent intent = Intent.ParseUri(url, IntentUriType.Scheme);
                    
                    if (intent != null)
                    {
                        intent.AddCategory(Intent.CategoryBrowsable);
                        // Clearing the component and selector leaves the target to be chosen by
                        // action, data and categories, and the added Browsable category limits it
                        // to activities that accept browser links.
                        intent.SetComponent(null);
                        intent.SetSelector(null);

                        view.StopLoading ();

						// MatchDefaultOnly restricts the check to activities that accept the
						// default category, which are the ones StartActivity can launch for an
						// implicit intent.
						if(view.Context.PackageManager.ResolveActivity(intent, PackageInfoFlags.MatchDefaultOnly) != null)
                        {
                            view.Context.StartActivity (intent);
                        }
                        else
                        {
                            // With no installed handler, the link's browser_fallback_url extra is
                            // loaded in the web view instead.
                            string fallbackUrl = intent.GetStringExtra("browser_fallback_url");
                            view.LoadUrl(fallbackUrl);
                        }

                        // True tells the web view the URL was handled, whether by an app or by the
                        // fallback load.
                        return true;
                    } 
                }
                catch
                {
                }
            }

            return false;
        }

        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);

            // The base runs first, then NavigationOccured is raised with empty arguments for any
            // listener.
            NavigationOccured?.Invoke (this, EventArgs.Empty);
        }
        #endregion
    }

    #endregion
}
