/*
 * Validation rule that raises an error when the report lacks a usable location.
 */
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;
using DradaTra.Mobile.Core.Navigation;

namespace DradaTra.Mobile.Core.DataModels.Validation
{
    public class ReportNeedsLocation : MvxNavigatingObject, IReportValidationRule
    {
        public ReportNeedsLocation(IProgressReport report, string message)
        {
            _report = report;
            _message = message;
        }

        public IReportIssue CheckForIssue()
        {
            // A null report or a null Location falls through to true, so missing data is treated
            // the same as a bad location.
            return (_report?.Location?.IsBadLocation() ?? true) ? CreateIssue() : null;
        }

        private ReportError CreateIssue()
        {
            // Resolving returns to the location view.
            return new ReportError(_message, () => ChangePresentation(new BackToLocationView()));
        }

        private readonly IProgressReport _report;
        private readonly string _message;
    }
}
