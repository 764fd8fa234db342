/*
 * Validation rule that raises a warning when a report has neither a video nor any image.
 */
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Navigation;
using DradaTra.Mobile.Core.Utility;
using MvvmCross.Core.ViewModels;
using System.Linq;

namespace DradaTra.Mobile.Core.DataModels.Validation
{
    public class ReportShouldHaveImage : MvxNavigatingObject, IReportValidationRule
    {
        public ReportShouldHaveImage(IProgressReport report, string message)
        {
            _report = report;
            _message = message;
        }

        public IReportIssue CheckForIssue()
        {
            // Either a video or a single image is enough to pass. Images must be non-null for Any
            // to run.
            return (_report.Video == null && !_report.Images.Any()) ? CreateWarning() : null;
        }

        private ReportWarning CreateWarning()
        {
            // Resolving returns to the photo view.
            return new ReportWarning(_message, () => ChangePresentation(new BackToPhotoView()));
        }

        private readonly IProgressReport _report;
        private readonly string _message;
    }
}
