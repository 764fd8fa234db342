using System;
using System.Threading;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// Provides methods for submitting saved reports.
    /// </summary>
    public interface ISubmitReportService
    {
        /// <summary>
        /// Sends a report to the server and on success marks the report
        /// as sent in the local database.
        /// </summary>
        /// <param name="report">The report to send to the server.</param>
        /// <param name="progress">An interface for receiving progress updates on the first stage of the submission - creates a video upload.</param>
        /// <param name="token">A cancellation token.</param>
        /// <returns>
        /// A task representing the creation of a report and inclusion of media in the report.
        /// </returns>
        Task SendReport(UnsentReport report, IProgress<int> progress, CancellationToken token);
    }
}
