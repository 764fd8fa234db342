using Android.App;
using Android.Content.PM;
using DradaTra.Mobile.Core.ViewModels;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// The first screen; its buttons are bound to the welcome view model's commands.
    /// </summary>
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.Main", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Welcome : LcsActionBarActivity<WelcomeViewModel>
    {
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            Title = ViewModel.Language_PageTitle;
            SetContentView(Resource.Layout.welcome);
        }
    }
}
