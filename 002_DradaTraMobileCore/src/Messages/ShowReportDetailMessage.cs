/*
 * Messenger message that passes a ReportDetailToShow from sender to subscribers; the detail is set
 * once in the constructor and can't be replaced.
 */
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.Messages
{
    public class ShowReportDetailMessage : MvxMessage
    {
        public ReportDetailToShow ReportDetailToShow { get; private set; }

        public ShowReportDetailMessage(object sender, ReportDetailToShow reportDetailToShow) : base(sender)
        {
            ReportDetailToShow = reportDetailToShow;
        }
    }
}
