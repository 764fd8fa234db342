/*
 * Validation rule that raises an error when a new report has no category.
 */
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Utility;
using MvvmCross.Core.ViewModels;
using DradaTra.Mobile.Core.Navigation;

namespace DradaTra.Mobile.Core.DataModels.Validation
{
    public class ReportNeedsCategory : MvxNavigatingObject, IReportValidationRule
    {
        public ReportNeedsCategory(IProgressReport report, string message)
        {
            _report = report;
            _message = message;
        }

        public IReportIssue CheckForIssue()
        {
            // Both conditions must hold, so an update with no category passes.
            return !_report.IsReportUpdate && _report.Category == null ? CreateIssue() : null;
        }

        private ReportError CreateIssue()
        {
            // Resolving navigates back to the details view at the category choice.
            return new ReportError(_message, () => ChangePresentation(new BackToDetailsView(ReportDetailToShow.CreateForCategory())));
        }

        private readonly IProgressReport _report;
        private readonly string _message;
    }
}
