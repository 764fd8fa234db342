/*
 * Backs the reports screen by building the published, saved and assigned report view models from
 * the injected services and exposing them to the view. SavedReportsCount and
 * CanShowAssignedReports read the saved-reports service and the profile on every get. No change
 * notification is raised for them here.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;

using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Services.Interfaces;

namespace DradaTra.Mobile.Core.ViewModels
{
    public class ReportsViewModel : BaseViewModel
    {
        private readonly IProfile _profile;
        private readonly ISavedReportsService _savedReportsService;

        public PublishedReportsViewModel PublishedReportsViewModel { get; private set; }

        public SavedReportsViewModel SavedReportsViewModel { get; private set; }

        public AssignedReportsViewModel AssignedReportsViewModel { get; private set; }

        public int SavedReportsCount { get { return _savedReportsService.SavedReportsUnsent.Count; } }

        public bool CanShowAssignedReports { get { return _profile.CanViewAssignedReports; } }

        /// <summary>
        /// configuration and profileService go only to PublishedReportsViewModel, and
        /// submitReportService goes only to SavedReportsViewModel.
        /// </summary>
        public ReportsViewModel(
            IProfile profile,
            IConfiguration configuration, 
            IPublishedReportsService publishedReportsService,
            IAssignedReportsService assignedReportsService,
            ISavedReportsService savedReportsService,
            ISubmitReportService submitReportService,
            IMvxMessenger messenger,
            IProfileService profileService )
        {
            _profile = profile;
            _savedReportsService = savedReportsService;

            // The child view models are created directly rather than resolved, so each one
            // receives the same service instances this constructor was given.
            PublishedReportsViewModel = new PublishedReportsViewModel( messenger, configuration, profile, publishedReportsService, profileService );
            SavedReportsViewModel = new SavedReportsViewModel( messenger, savedReportsService, submitReportService );
            AssignedReportsViewModel = new AssignedReportsViewModel( profile, assignedReportsService );
        }
    }
}
