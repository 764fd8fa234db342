using DradaTra.Mobile.Core.DataModels.Report;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.Messages
{

    /// <summary>
    /// Send report unsuccessful message.
    /// </summary>
    public class SendReportUnsuccessfulMessage : MvxMessage
    {

        /// <summary>
        /// Gets or sets the report.
        /// </summary>
        /// <value>The report.</value>
        public UnsentReport Report { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }


        /// <summary>
        /// Carries the report that failed to send and a message for the user, with no display time.
        /// </summary>
        public SendReportUnsuccessfulMessage(object sender, UnsentReport report, string message) : base(sender)
        {
            Report = report;
            Message = message;
        }

    }
}
