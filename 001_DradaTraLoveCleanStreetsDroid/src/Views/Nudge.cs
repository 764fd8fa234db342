using Android.App;
using Android.Content.PM;
using DradaTra.Mobile.Core.ViewModels;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// A reminder to the council about one report: the typed text and its send button.
    /// </summary>
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Nudge : LcsActionBarActivity<NudgeViewModel>
    {
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            Title = ViewModel.Language_PageTitle;
            SetContentView(Resource.Layout.nudge);
        }
    }
}
