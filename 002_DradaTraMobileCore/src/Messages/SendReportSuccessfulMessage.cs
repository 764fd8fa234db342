using DradaTra.Mobile.Core.DataModels.Report;
using MvvmCross.Plugins.Messenger;
using System;

namespace DradaTra.Mobile.Core.Messages
{
    /// <summary>
    /// Send report successful message.
    /// </summary>
    public class SendReportSuccessfulMessage : MvxMessage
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
        /// Gets or sets the time.
        /// </summary>
        /// <value>The time.</value>
        public TimeSpan Time { get; set; }

        /// <summary>
        /// Carries the sent report, a message for the user and a time span for how long to show the
        /// message.
        /// </summary>
        public SendReportSuccessfulMessage(object sender, UnsentReport report, string message, TimeSpan ts) : base(sender)
        {
            Report = report;
            Message = message;
            Time = ts;
        }

    }
}
