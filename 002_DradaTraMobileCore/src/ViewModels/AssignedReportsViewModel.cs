/*
 * Shows the reports assigned to the current profile. The constructor starts a fetch through the
 * assigned-reports service. RefreshReports then wraps each returned ApiReport in an
 * ApiReportWrapper bound to this view model, and LoadingData stays true while the fetch is
 * awaited. Picking a row calls SelectionCallback, which opens ReportInfoViewModel with that
 * report's id and pin.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.ViewModels
{
    /// <summary>
    /// Lists the reports assigned to the (staff) profile; the twin of PublishedReportsViewModel,
    /// with the same list rows and selection into ReportInfoViewModel.
    /// </summary>
    public class AssignedReportsViewModel : BaseViewModel, Abstract.IApiReportsSelection
    {
        private readonly IProfile _profile;
        private readonly IAssignedReportsService _assignedReportsService;

        public IMvxCommandCollection Commands { get; private set; }

        public string Language_AssignedReports_Title => TextSource.GetText(nameof(Language_AssignedReports_Title));
        public string Language_AssignedReports_NoReportsAssignedToMe => TextSource.GetText(nameof(Language_AssignedReports_NoReportsAssignedToMe));
        public string Language_AssignedReports_ProblemLoading => TextSource.GetText(nameof(Language_AssignedReports_ProblemLoading));

        public AssignedReportsViewModel(IProfile profile, IAssignedReportsService assignedReportsService)
        {
            _profile = profile;
            _assignedReportsService = assignedReportsService;

            Commands = new MvxCommandCollectionBuilder().BuildCollectionFor(this);

            // As on the published list, the fetch starts at once and is not awaited.
            RefreshCommand();
        }

        /// <summary>
        /// Starts as an empty list, so bindings read a list before the first fetch completes.
        /// </summary>
        private IList<IListEntryWrapper> _assignedReports = new List<IListEntryWrapper>(0);
        public IList<IListEntryWrapper> AssignedReports
        {
            get { return _assignedReports; }
            set
            {
                _assignedReports = value;
                RaisePropertyChanged(() => AssignedReports);
                // NoReportString is derived from AssignedReports, so it is raised again with each
                // new list.
                RaisePropertyChanged(() => NoReportString);
            }
        }

        /// <summary>
        /// A NullList means the load failed; an empty list that nothing is assigned.
        /// </summary>
        public string NoReportString => AssignedReports.IsNull() ? Language_AssignedReports_ProblemLoading : Language_AssignedReports_NoReportsAssignedToMe;

        private bool _loadingData;
        public bool LoadingData
        {
            get { return _loadingData; }
            set
            {
                _loadingData = value;
                RaisePropertyChanged(() => LoadingData);
            }
        }

        /// <summary>
        /// This is async void so it can act as a command target; callers cannot await it or catch
        /// its exceptions.
        /// </summary>
        public async void RefreshCommand()
        {
            await RefreshReports();
        }

        public void SelectionCallback(ApiReport apiReport)
        {
            // Neither flag set: ReportInfoViewModel looks the report up in the assigned list.
            ShowViewModel<ReportInfoViewModel>(new
            {
                reportId = apiReport.Id,
                pinNumber = apiReport.Pin,
                nearbyReport = false,
                publishedReport = false
            });
        }

        private async Task RefreshReports()
        {
            LoadingData = true;
            await _assignedReportsService.GetAssignedReports();
            // The service keeps its result in its own property, so that property is read only
            // after GetAssignedReports has finished.
            var reports = _assignedReportsService.AssignedReports;
            // A result that counts as IsNull becomes a NullList, so NoReportString shows the
            // loading-problem text. Otherwise each ApiReport is wrapped with this view model as
            // its selection target; for example, three reports give three rows.
            AssignedReports = reports.IsNull()
                ? new NullList<IListEntryWrapper>()
                : reports.Select<ApiReport, IListEntryWrapper>(r => new ApiReportWrapper(r, this)).ToList();
            // Cleared only after AssignedReports is set, so the loading indicator and the new list
            // change together.
            LoadingData = false;
        }
    }
}
