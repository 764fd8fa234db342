using Android.App;
using Android.Content.PM;
using Android.Support.V4.App;
using Android.Widget;
using DradaTra.LoveCleanStreets.Droid.Controls;
using DradaTra.LoveCleanStreets.Droid.Implementation;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.ViewModels;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// Hosts the published, saved and (for staff) assigned report tabs in its fragment container;
    /// the "report assigned" notification opens it on the assigned tab.
    /// </summary>
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Reports : LcsFragmentCompatActivity<ReportsViewModel>
    {
        private NotificationView _savedCount;

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.reports);

            FindViewById<Button>(Resource.Id.btnPublished).Click += (sender, e) => ShowTab(new ReportsPublished(ViewModel));
            FindViewById<Button>(Resource.Id.btnSaved).Click += (sender, e) => ShowTab(new ReportsSaved(ViewModel));
            FindViewById<Button>(Resource.Id.btnAssigned).Click += (sender, e) => ShowTab(new ReportsAssigned(ViewModel));
            _savedCount = FindViewById<NotificationView>(Resource.Id.notificationSaved);

            var assigned = Intent?.GetStringExtra("type") == PushNotificationPayload.PayloadType.ReportAssigned.ToString();
            ShowTab(assigned && ViewModel.CanShowAssignedReports ? (Fragment)new ReportsAssigned(ViewModel) : new ReportsPublished(ViewModel));
        }

        /// <summary>
        /// SavedReportsCount raises no change, so the badge is read again whenever the page shows.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            var count = ViewModel.SavedReportsCount;
            _savedCount.DrawEmpty = count == 0;
            _savedCount.Count = count.ToString();
        }

        private void ShowTab(Fragment fragment)
        {
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fragmentContainer, fragment).Commit();
            fragment.UserVisibleHint = true;
        }
    }
}
