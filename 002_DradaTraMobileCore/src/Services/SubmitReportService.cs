using System;
using System.Threading;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.Services
{
    /// <summary>
    /// Sends one saved report, then publishes a success or failure message and updates the
    /// saved-report list to match.
    /// </summary>
    public class SubmitReportService : ISubmitReportService
    {
        #region Private Fields

        private readonly IMvxMessenger _messenger;

        private readonly IProfile _profile;

        private readonly IGlobal _global;

        private readonly IReportService _reportService;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="SubmitReportService" /> class.
        ///     <para>
        ///         This is the constructor used by MvvmCross.
        ///     </para>
        /// </summary>
        /// <param name="messenger">The messenger.</param>
        /// <param name="profile">The profile data model.</param>
        /// <param name="global">The global data model.</param>
        /// <param name="reportService">The service for reports.</param>
        public SubmitReportService(
            IMvxMessenger messenger,
            IProfile profile,
            IGlobal global,
            IReportService reportService)
        {
            _messenger = messenger;
            _profile = profile;
            _reportService = reportService;
            _global = global;
        }

        #endregion

        #region Public Methods

        public async Task SendReport(UnsentReport report, IProgress<int> progress, CancellationToken token)
        {
            // Without a valid profile email nothing is sent and the report is no longer cleared to
            // send, so it has to be cleared again before a retry.
            if (!_profile.EmailOk(_profile.PageProfile.Email, false))
            {
                report.ClearedToSend = false;
                var message = new SendReportUnsuccessfulMessage(this, report, "Please set email in your profile - reports not sent");
                _messenger.Publish(message);
                return;
            }
            // The email is copied onto the report just before sending, so a later profile change
            // applies to the next send.
            report.Email = _profile.PageProfile.Email;

            var success = await _reportService.SendReport(report, progress, token);

            if (success)
            {
                SendReportSuccess(report);
            }
            else
            {
                SendReportError(report);
            }
        }

        #endregion

        #region Private Methods


        /// <summary>
        ///     Send notification that sending a report was successful.
        /// </summary>
        /// <param name="report">The report that was sent successfully.</param>
        private void SendReportSuccess(UnsentReport report)
        {
            // Only a successful send removes the report from the saved reports, so the next
            // SaveState no longer stores it.
            _global.SavedReportsAll.Remove(report);
            var message = new SendReportSuccessfulMessage(this, report, $"Report {report.ResolvedAddress} has been sent successfully!", TimeSpan.FromSeconds(6));
            _messenger.Publish(message);
        }

        /// <summary>
        ///     Send notification that sending a report was not successful.
        /// </summary>
        /// <param name="report">The report that was not sent successfully.</param>
        private void SendReportError(UnsentReport report)
        {
            // A failed report stays in the saved reports, so it is stored on the next save and can
            // be sent again.
            report.ClearedToSend = false;
            var message = new SendReportUnsuccessfulMessage(this, report, $"There was an error sending report {report.ResolvedAddress}. It is saved in your saved reports section. Please try again later.");
            _messenger.Publish(message);
        }

        #endregion
    }
}
