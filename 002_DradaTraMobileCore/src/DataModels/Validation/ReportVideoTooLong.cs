/*
 * Validation rule that raises an error when an attached video's Duration exceeds 20000.
 */
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Navigation;
using DradaTra.Mobile.Core.Utility;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.DataModels.Validation
{
    public class ReportVideoTooLong : MvxNavigatingObject, IReportValidationRule
    {
        public ReportVideoTooLong(IProgressReport report, string message)
        {
            _report = report;
            _message = message;
        }

        public IReportIssue CheckForIssue()
        {
            // The check is strict: a Duration of exactly 20000 passes and 20001 fails. A report
            // with no video always passes.
            return (_report.Video != null && _report.Video.Duration > 20000) ? CreateIssue() : null;
        }

        private ReportError CreateIssue()
        {
            // Resolving returns to the photo view.
            return new ReportError(_message, () => ChangePresentation(new BackToPhotoView()));
        }

        private readonly IProgressReport _report;
        private readonly string _message;
    }
}
