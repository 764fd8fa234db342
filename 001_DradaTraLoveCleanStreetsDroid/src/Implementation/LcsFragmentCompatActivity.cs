using System.Threading.Tasks;
using Android.Content;
using Android.Net;
using Android.Views;
using DradaTra.LoveCleanStreets.Droid.Controls;
using DradaTra.Mobile.Core.DataModels.Adverts;
using DradaTra.Mobile.Core.ViewModels;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace DradaTra.LoveCleanStreets.Droid.Implementation
{
	/// <summary>
	/// Base activity that shows a full-screen advert image over the fragment container.
	/// </summary>
	public class LcsFragmentCompatActivity<T> : MvxFragmentCompatActivity<T> where T : BaseViewModel
	{
		/// <summary>
		/// Gets or sets the view pager.
		/// </summary>
		/// <value>The view pager.</value>
		protected LcsViewPager ViewPager { get; set; }

		/// <summary>
		/// Shows the advert.
		/// </summary>
		/// <returns>The advert.</returns>
		public async Task ShowAdvert(AdvertProcess advertProcess)
		{
			// If the layout has no fragmentContainer, no advert is shown.
			var layoutRoot = FindViewById<ViewGroup>(Resource.Id.fragmentContainer);
			if (layoutRoot != null)
			{
				ViewModel.RefreshAdvertForProcessCommand.Execute(advertProcess);
				// removeAfter is false, so this advert stays on screen. Swiping stays off, the
				// action bar stays hidden, and no shown event is sent.
				await ShowAdvert(layoutRoot, ViewModel, false);
			}
		}

		/// <summary>
		/// Shows the advert.
		/// </summary>
		/// <returns>The advert.</returns>
		public async Task ShowAdvert(MvxFragment fragment = null) 
		{
			var layoutRoot = fragment == null 
				? FindViewById<ViewGroup>(Resource.Id.fragmentContainer) 
				: (ViewGroup)fragment.View;

			if (layoutRoot != null)
			{
				// The fragment's view model is used when a fragment is given, otherwise the
				// activity's.
				var viewModel = (BaseViewModel)fragment?.ViewModel ?? ViewModel;
				viewModel.RefreshAdvertForViewModelCommand.Execute(); // Fetch the advert
				await ShowAdvert(layoutRoot, viewModel, true);
			}
		}

		/// <summary>
		/// Shows the advert.
		/// </summary>
		/// <returns>The advert.</returns>
		private async Task ShowAdvert(ViewGroup layoutRoot, BaseViewModel viewModel, bool removeAfter)
		{
			Advert advert = viewModel.Advert;
			// With no advert, the layout, swiping and action bar are left unchanged.
			if (advert == null) return;

			// Create and setup the image view
			var imageView = new MvxImageView(this)
			{
				LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent),
				ImageUrl = advert.ImageEndpoint,
				Background = new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Black)
			};
			imageView.SetScaleType(Android.Widget.ImageView.ScaleType.FitCenter);

			// Add a click handler for the image
			imageView.Click += async (sender, e) =>
			{
				// Without an endpoint a tap does nothing. A click is logged only after the view
				// intent has started.
				if (string.IsNullOrEmpty(advert.AdvertEndpoint)) return;

				// Make a call to the advertEndpoint
				var uri = Uri.Parse(advert.AdvertEndpoint);
				var intent = new Intent(Intent.ActionView, uri);
				StartActivity(intent);

				// Tell server to log click
				await viewModel.AdvertClickedCommand.ExecuteAsync(advert);
			};

			// Disable ViewPager swiping so users can't navigate until the advert has been displayed
			if (ViewPager != null)
			{
				// Swiping is disabled first so the user cannot leave the page while the advert is
				// up.
				ViewPager.SwipeEnabled = false;
			}

			// Add the view
			layoutRoot.AddView(imageView);

			// Disable the action bar animation and hide it
			SupportActionBar.SetShowHideAnimationEnabled(false);
			SupportActionBar.Hide();

			// Display the advert for a few seconds
			await Task.Delay(advert.AdvertDisplayDurationSeconds * 1000);

			// This runs after waiting AdvertDisplayDurationSeconds. For example, 5 gives a 5000 ms
			// delay.
			if (!removeAfter) return;

			// Enable ViewPager swiping now that the advert has been shown
			if (ViewPager != null)
			{
				ViewPager.SwipeEnabled = true;
			}

			// Show the action bar
			SupportActionBar.Show();

			// Remove the advert
			layoutRoot.RemoveView(imageView);

			// Fire the ad shown event so we can manage the number of ad shown events in the viewmodels as required
			await viewModel.AdvertShownCommand.ExecuteAsync(advert);
		}
	}
}
