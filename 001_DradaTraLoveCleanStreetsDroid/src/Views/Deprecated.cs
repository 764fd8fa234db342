using Android.App;
using Android.Content.PM;
using DradaTra.Mobile.Core.ViewModels;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// The server's notice that this version is out of date; Continue goes back to Welcome.
    /// </summary>
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Deprecated : LcsActionBarActivity<DeprecatedViewModel>
    {
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.deprecated);
        }
    }
}
