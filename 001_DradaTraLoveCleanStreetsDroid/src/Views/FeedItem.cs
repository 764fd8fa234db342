/*
 * Shows the screen for one feed item: once the view model is attached, the window takes the item's
 * title and then inflates the feed_item layout.
 */
using Android.App;
using Android.Content.PM;
using DradaTra.Mobile.Core.ViewModels;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// One local information feed item: its title and description.
    /// </summary>
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class FeedItem : LcsActionBarActivity<FeedItemViewModel>
    {
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            // The title comes from the view model, so this has to run after the base call.
            Title = ViewModel.Title;
            SetContentView(Resource.Layout.feed_item);
        }
    }
}
