using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using DradaTra.Mobile.Core.ViewModels;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// The profile and settings page: e-mail validation, notifications, the settings and the
    /// private service, the language, help and privacy texts, all bound to the profile view
    /// model's sections. The profile and the settings are saved when the page is left.
    /// </summary>
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Profile : LcsActionBarActivity<ProfileViewModel>
    {
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.profile);
            FindViewById<Button>(Resource.Id.btnLanguage).Click += (sender, e) => StartActivity(new Intent(this, typeof(LanguageSelect)));
        }

        protected override void OnPause()
        {
            // The profile section is saved before the state, which every screen saves when paused.
            ViewModel.Profile.SaveProfile();
            base.OnPause();
        }
    }
}
