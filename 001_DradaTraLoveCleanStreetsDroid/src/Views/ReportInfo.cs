using Android.App;
using Android.Content.PM;
using DradaTra.LoveCleanStreets.Droid.Controls;
using DradaTra.Mobile.Core.ViewModels;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// One report with its images, status and updates; a tapped image is shown large.
    /// </summary>
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ReportInfo : LcsActionBarActivity<ReportInfoViewModel>
    {
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.report_info);

            FindViewById<ApiImageHeaderView>(Resource.Id.imgHeader).ImageSelected += (sender, e) =>
                ViewModel.ShowImageCommand.Execute(ViewModel.CurrentReport.Images[e.Index]);
        }
    }
}
