/*
 * Drives each screen's lifecycle around the view model T: OnCreate marks the screen current on
 * LcsApplication, OnStart asks the view model for an advert and overlays it, and OnPause and
 * OnDestroy release the current-screen reference. Adverts run as a timed overlay: ShowAdvert adds
 * a full-size image to the layout root, waits the advert's duration, removes it and reports it
 * shown. Permission requests go into a list whose head alone is with the system; each result
 * completes the matching tasks and sends the next one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Droid.Support.V7.AppCompat;
using DradaTra.Mobile.Core.ViewModels;
using DradaTra.Mobile.Core.DataModels.Adverts;
using MvvmCross.Core.ViewModels;
using Android.Support.V7.App;
using MvvmCross.Platform;
using MvvmCross.Binding.Droid.Views;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Content;
using Android.Net;
using DradaTra.LoveCleanStreets.Droid.Implementation;

namespace DradaTra.LoveCleanStreets.Droid
{
	/// <summary>
	/// Base activity for every screen. It shows timed adverts over the layout root, tracks the
	/// current activity on the application, saves the state when paused and sends runtime permission
	/// requests one at a time.
	/// </summary>
	public class LcsActionBarActivity<T> : MvxAppCompatActivity<T>, ILcsActivity where T : BaseViewModel
	{
	    #region Fields

        /// <summary>
        /// Chooses the background in OnStart: the layout background drawable, or the gradient with
        /// the root's padding removed.
        /// </summary>
        private readonly bool _showDefaultBackground;
	    protected LcsApplication _lcsApplication;
        /// <summary>
        /// Stays null on screens with no layout_root view, so LayoutRoot searches again on each
        /// access and those screens skip adverts.
        /// </summary>
        private ViewGroup _layoutRoot;
	    /// <summary>
	    /// Remembers whether the action bar should be visible, so the advert overlay hides it and
	    /// brings it back only when it is meant to show.
	    /// </summary>
	    private bool _showActionBar;
        /// <summary>
        /// Pending permission requests in arrival order; only the first one has been passed to the
        /// system.
        /// </summary>
        private IList<RequestHelper> _requestHelpers;
	    #endregion

        #region Constructor

        public LcsActionBarActivity(bool showDefaultBackground = true)
	    {
	        _showDefaultBackground = showDefaultBackground;
            _requestHelpers = new List<RequestHelper>();
	        _showActionBar = true;
	    }

        #endregion

        #region Properties

        public ViewGroup LayoutRoot
	    {
	        get { return _layoutRoot ?? (_layoutRoot = FindViewById<ViewGroup>(Resource.Id.layout_root)); }
        }

	    protected bool ShowActionBar
	    {
	        get { return _showActionBar; }
	        // Setting the property also shows or hides the action bar at once, and ShowAdvert
	        // reads it to decide whether to restore the bar.
	        set
	        {
	            _showActionBar = value;
                if (value)
                {
                    SupportActionBar.Show();
                }
                else
                {
                    SupportActionBar.Hide();
                }
            }
	    }

	    #endregion

        #region Overrides

        protected override void OnCreate(Bundle bundle)
		{
            // Cast once here. OnResume, OnPause and OnDestroy depend on this field being set. The
            // view model starts in base.OnCreate, after the previous screen has paused, so this
            // screen is made current first for its permission requests.
            _lcsApplication = (LcsApplication) ApplicationContext;
            _lcsApplication.CurrentActivity = this;
			base.OnCreate(bundle);
		}

        protected async override void OnStart()
		{
            base.OnStart();
            // The background is set only after the advert: with a 5-second advert, ShowAdvert
            // awaits 5000 ms before the background changes; with no advert there is no wait.
            if (LayoutRoot != null)
			{
                // Runs the view model's advert refresh for this screen before ShowAdvert reads
                // ViewModel.Advert.
                ViewModel.RefreshAdvertForViewModelCommand.Execute();
                await ShowAdvert();
			    if (_showDefaultBackground)
			    {
			        LayoutRoot.SetBackgroundResource(Resource.Drawable.layout_background);
			    }
			    else
			    {
			        LayoutRoot.SetBackgroundResource(Resource.Drawable.gradient);
                    LayoutRoot.SetPadding(0, 0, 0, 0);
			    }
			}
		}

        protected override void OnResume()
        {
            base.OnResume();
            _lcsApplication.CurrentActivity = this;
        }
        
        protected override void OnPause()
        {
            ClearReferences();
            // Every screen saves the state when paused, as the app's fragments do (LcsFragment).
            Mvx.Resolve<IStateService>().SaveState();
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            ClearReferences();
            base.OnDestroy();
        }

        #endregion

        /// <summary>
        /// Shows the advert chosen for an AdvertProcess; like OnStart, it does nothing on screens
        /// without a layout root.
        /// </summary>
        public async Task ShowAdvert(AdvertProcess advertProcess)
        {
            if (LayoutRoot != null)
            {
                ViewModel.RefreshAdvertForProcessCommand.Execute(advertProcess);
                await ShowAdvert();
            }
        }

	    private async Task ShowAdvert()
	    {
	        var advert = ViewModel.Advert;
	        if (advert != null)
	        {
                var imageView = new MvxImageView(this)
                {
                    LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent),
                    ImageUrl = advert.ImageEndpoint,
                    Background = new ColorDrawable(Color.Black)
                };
                imageView.SetScaleType(ImageView.ScaleType.FitCenter);
                // Tapping the advert opens AdvertEndpoint through a view intent for that URI, then
                // reports the click; a blank endpoint ignores the tap and reports nothing.
                imageView.Click += async (sender, e) =>
                {
                    if (string.IsNullOrEmpty(advert.AdvertEndpoint))
                    {
                        return;
                    }
                    var uri = Android.Net.Uri.Parse(advert.AdvertEndpoint);
                    var intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                    await ViewModel.AdvertClickedCommand.ExecuteAsync(advert);
                };
                LayoutRoot.AddView(imageView);
                // Animations are turned off so the bar disappears and returns at once with the
                // overlay.
                SupportActionBar.SetShowHideAnimationEnabled(false);
                // The bar is touched only when it is meant to be visible; a screen that hid it
                // keeps it hidden.
                if (ShowActionBar)
                {
                    SupportActionBar.Hide();
                }
                // Duration is in seconds: AdvertDisplayDurationSeconds of 3 waits 3000 ms.
                // ShowActionBar is read again afterwards, so a change during the wait decides
                // whether the bar comes back.
                await Task.Delay(advert.AdvertDisplayDurationSeconds * 1000);
                if (ShowActionBar)
                {
                    SupportActionBar.Show();
                }
                LayoutRoot.RemoveView(imageView);
                // The advert is reported shown only after the overlay has been removed.
                await ViewModel.AdvertShownCommand.ExecuteAsync(advert);
            }
        }
        
        private void ClearReferences()
        {
            // Clears the application's reference only when its CurrentContext is this activity,
            // leaving any other screen's reference in place.
            var currentActivity = _lcsApplication.CurrentContext;
            if (currentActivity != null && currentActivity == this)
            {
                _lcsApplication.CurrentActivity = null;
            }
        }

	    /// <summary>
	    /// Queues a permission request and returns a task that OnRequestPermissionsResult
	    /// completes. With an empty queue the request goes to the system at once; otherwise it
	    /// waits. For example, with requests coded 1 and 2, code 1 is sent and code 2 waits until
	    /// the result for 1 arrives.
	    /// </summary>
	    public Task<Permission[]> RequestPermissionsAsync(string[] permissions, int requestCode)
	    {
            var tcs = new TaskCompletionSource<Permission[]>();
            if (!_requestHelpers.Any())
            {
                _requestHelpers.Add(new RequestHelper(tcs, permissions, requestCode));
                base.RequestPermissions(permissions, requestCode);
            }
	        else
	        {
	            _requestHelpers.Add(new RequestHelper(tcs, permissions, requestCode));
            }

	        return tcs.Task;
	    }

	    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
	    {
            // A cancelled request comes back empty; each permission it asked for counts as denied,
            // so its task completes and the next queued request is sent.
            if (grantResults.Length == 0)
            {
                grantResults = _requestHelpers.FirstOrDefault(r => r.RequestCode == requestCode)?.Permissions
                    .Select(p => Permission.Denied).ToArray() ?? grantResults;
            }
            SetResult(requestCode, permissions, grantResults);
	    }

        #region Private Methods

	    private void SetResult(int requestCode, string[] permissions, Permission[] grantResults)
	    {
	        // Every queued request with this code gets the same result, including one that was
	        // never sent; ToList copies the matches so items can be removed while looping.
	        foreach (var requestHelper in _requestHelpers.Where(r => r.RequestCode == requestCode).ToList())
	        {
	            _requestHelpers.Remove(requestHelper);
	            requestHelper.Tcs.SetResult(grantResults);
            }

	        // Sends the oldest waiting request, keeping one request at a time with the system.
	        if (_requestHelpers.Any())
	        {
	            var requestHelper = _requestHelpers.First();
                base.RequestPermissions(requestHelper.Permissions, requestHelper.RequestCode);
            }
	    }

	    #endregion
        #region Inner Classes

	    /// <summary>
	    /// Holds one queued request: its task, and what to pass to RequestPermissions when its turn
	    /// comes.
	    /// </summary>
	    private class RequestHelper
	    {
	        public RequestHelper(TaskCompletionSource<Permission[]> tcs, string[] permissions, int requestCode)
	        {
	            Tcs = tcs;
	            Permissions = permissions;
	            RequestCode = requestCode;
	        }

	        public string[] Permissions { get; private set; }
	        public int RequestCode { get; private set; }
            public TaskCompletionSource<Permission[]> Tcs { get; private set; }
	    }

        #endregion
    }
}
