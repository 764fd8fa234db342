using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// Provides support for submitting reports.
    /// </summary>
    public interface IReportService
    {
        /// <summary>
        /// Sends this report to the FixMyStreet server over the
        /// TCP/IP network using a HTTP POST operation. 
        /// </summary>
        /// <param name="report">The report of data to send.</param>
        /// <param name="progress">An interface for receiving upload progress updates.</param>
        /// <param name="token">A cancellation token.</param>
        /// <returns>A task to indicate operation completion/failure.</returns>
        Task<bool> SendReport(UnsentReport report, IProgress<int> progress, CancellationToken token);

        /// <summary>
        /// Retrieves the list of reports that are associated
        /// with the current postcode/address over the TCP/IP 
        /// network from the FixMyStreet server.
        /// </summary>
        Task<IList<ApiReport>> RetrieveApiReports(string url, double lat = 0.0, double lng = 0.0);

        /// <summary>
        /// Allows a user to "nudge" the council about a report that has not been resolved.
        /// </summary>
        Task<bool> SendNudge(Guid guid, string comment);
    }
}
