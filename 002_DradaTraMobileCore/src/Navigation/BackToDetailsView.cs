/*
 * A presentation hint that can carry a ReportDetailToShow. The constructor's argument defaults to
 * null, so the property may be null.
 */
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.Navigation
{
    public class BackToDetailsView : MvxPresentationHint
    {
        public ReportDetailToShow ReportDetailToShow { get; private set;}
        public BackToDetailsView(ReportDetailToShow reportDetailToShow = null) : base()
        {
            this.ReportDetailToShow = reportDetailToShow;
        }
    }
}
