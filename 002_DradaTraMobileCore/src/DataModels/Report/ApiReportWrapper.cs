/*
 * Wraps an ApiReport as a selectable list entry. Selecting it hands the report to the
 * IApiReportsSelection given at construction.
 */
using DradaTra.Mobile.Core.ViewModels.Abstract;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class ApiReportWrapper : IListEntryWrapper
    {
        /// <summary>
        /// Receives the report when SelectCommand runs.
        /// </summary>
        readonly IApiReportsSelection _selection;

        public IListEntry ListEntry
        {
            get
            {
                return ApiReport;
            }
        }
        public ApiReport ApiReport { get; private set; }

        public ApiReportWrapper(ApiReport nearbyReport, IApiReportsSelection selection)
        {
            _selection = selection;
            ApiReport = nearbyReport;
        }

        public IMvxCommand SelectCommand
        {
            get
            {
                // Each read builds a new command. Running it calls SelectionCallback with the
                // wrapped report.
                return new MvxCommand(() => _selection.SelectionCallback(ApiReport));
            }
        }
    }
}
