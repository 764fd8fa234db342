/*
 * Wraps a saved report for a list. Image supplies a preview, and ReportSelectCommand passes the
 * report to SavedReportsViewModel.ViewReportCommand.
 */
using System.Linq;
using DradaTra.Mobile.Core.ViewModels;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class UnsentReportWrapper
    {
        readonly SavedReportsViewModel _viewModel;

        public UnsentReport UnsentReport { get; private set; }

        public byte[] Image
        {
            get
            {
                // Expects Images to be non-null, because Any is called on it directly.
                if (UnsentReport.Images.Any())
                {
                    // The first image wins. The video thumbnail is used only when there are no
                    // images, and null when neither exists.
                    return UnsentReport.Images[0];
                }

                if (UnsentReport.Video != null)
                {
                    return UnsentReport.Video.Thumbnail;
                }

                return null;
            }
        }

        public UnsentReportWrapper(UnsentReport unsentReport, SavedReportsViewModel viewModel)
        {
            _viewModel = viewModel;
            UnsentReport = unsentReport;
        }

        public IMvxCommand ReportSelectCommand
        {
            get
            {
                // A new command on each read. It hands the wrapped UnsentReport itself to the view
                // model.
                return new MvxCommand(() => _viewModel.ViewReportCommand(UnsentReport));
            }
        }
    }
}
