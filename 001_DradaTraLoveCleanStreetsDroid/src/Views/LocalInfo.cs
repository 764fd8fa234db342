using Android.App;
using Android.Content.PM;
using DradaTra.Mobile.Core.ViewModels;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// Local information: the feed categories, each followed by its feeds; a feed opens its list,
    /// calendar or map screen.
    /// </summary>
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LocalInfo : LcsActionBarActivity<LocalInfoViewModel>
    {
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            Title = ViewModel.LocalInformationTitle;
            SetContentView(Resource.Layout.local_info);
        }
    }
}
