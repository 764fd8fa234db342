using Android.App;
using Android.Content.PM;
using DradaTra.Mobile.Core.ViewModels;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// An asset found near the report's location; its button reports the problem at the asset.
    /// </summary>
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AssetDetails : LcsActionBarActivity<AssetDetailsViewModel>
    {
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            Title = ViewModel.Language_Details;
            SetContentView(Resource.Layout.asset_details);
        }
    }
}
