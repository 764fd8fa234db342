/*
 * Validation rule for a missing description whose severity comes from configuration: a warning
 * when DescriptionOptional is set, an error otherwise.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Navigation;

namespace DradaTra.Mobile.Core.DataModels.Validation
{
    public class ReportShouldHaveDescription : MvxNavigatingObject, IReportValidationRule
    {
        private readonly IProgressReport _report;
        private readonly IConfiguration _configuration;
        private readonly string _messageError;
        private readonly string _messageWarning;

        public ReportShouldHaveDescription(IProgressReport report, IConfiguration configuration, string messageError, string messageWarning)
        {
            _report = report;
            _configuration = configuration;
            _messageError = messageError;
            _messageWarning = messageWarning;
        }

        public IReportIssue CheckForIssue()
        {
            // Whitespace-only text counts as missing, so "  " still produces an issue.
            if (!string.IsNullOrWhiteSpace(_report.Description))
            {
                return null;
            }

            return _configuration.DescriptionOptional ? CreateDescriptionWarning() : CreateDescriptionError();
        }

        /// <summary>
        /// The warning and the error differ only in their class and message; both resolve by
        /// returning to the details view at the description.
        /// </summary>
        private ReportWarning CreateDescriptionWarning()
        {
            return new ReportWarning(_messageWarning, () => ChangePresentation(new BackToDetailsView(ReportDetailToShow.CreateForDescription())));
        }

        private ReportError CreateDescriptionError()
        {
            return new ReportError(_messageError, () => ChangePresentation(new BackToDetailsView(ReportDetailToShow.CreateForDescription())));
        }
    }
}
