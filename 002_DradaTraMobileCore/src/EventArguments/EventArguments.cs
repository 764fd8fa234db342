using System;
using System.Collections.Generic;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.DataModels;

namespace DradaTra.Mobile.Core.EventArguments
{
    /// <summary>
    /// Send report completed event arguments.
    /// </summary>
    public class SendReportCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DradaTra.Mobile.Core.EventArguments.SendReportCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="success">If set to <c>true</c> success.</param>
        /// <param name="unsentReport">Unsent report.</param>
        public SendReportCompletedEventArgs(bool success, UnsentReport unsentReport)
        {
            // Success false means the report is still unsent and is handed back in UnsentReport.
            Success = success;
            UnsentReport = unsentReport;
        }

        /// <summary>
        /// Gets a value indicating if report was sent successfully.
        /// </summary>
        /// <value><c>true</c> if success; otherwise, <c>false</c>.</value>
        public bool Success { get; private set; }

        /// <summary>
        /// Gets the unsent report.
        /// </summary>
        /// <value>The unsent report.</value>
        public UnsentReport UnsentReport { get; private set; }
    }

    /// <summary>
    /// Local authority event arguments.
    /// </summary>
    public class LocalAuthorityEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the local authority.
        /// </summary>
        /// <value>The local authority.</value>
        public LocalAuthority LocalAuthority { get; set; }

        /// <summary>
        /// Gets or sets the connection result.
        /// </summary>
        /// <value>The connection result.</value>
        public EConnectionResult ConnectionResult { get; set; }
    }

    /// <summary>
    /// Nearby reports event arguments.
    /// </summary>
    public class NearbyReportsEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the nearby reports.
        /// </summary>
        /// <value>The nearby reports.</value>
        public List<ApiReport> NearbyReports { get; set; }

        /// <summary>
        /// Gets or sets the connection result.
        /// </summary>
        /// <value>The connection result.</value>
        public EConnectionResult ConnectionResult { get; set; }
    }

    /// <summary>
    /// Published reports event arguments.
    /// </summary>
    public class PublishedReportsEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the published reports.
        /// </summary>
        /// <value>The published reports.</value>
        public List<ApiReport> PublishedReports { get; set; }

        /// <summary>
        /// Gets or sets the number of days.
        /// </summary>
        /// <value>The number of days.</value>
        public int Days { get; set; }

        /// <summary>
        /// Gets or sets the connection result.
        /// </summary>
        /// <value>The connection result.</value>
        public EConnectionResult ConnectionResult { get; set; }

        /// <summary>
        /// Gets or sets the categories.
        /// </summary>
        /// <value>The categories.</value>
        public IList<Category> Categories { get; set; }
    }

    /// <summary>
    /// Can assign to result.
    /// </summary>
    public class CanAssignToResult
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DradaTra.Mobile.Core.EventArguments.CanAssignToResult"/> can assign.
        /// </summary>
        /// <value><c>true</c> if can assign; otherwise, <c>false</c>.</value>
        public bool CanAssign { get; set; }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>The email.</value>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the connection result.
        /// </summary>
        /// <value>The connection result.</value>
        public EConnectionResult ConnectionResult { get; set; }
    }

    /// <summary>
    /// Object that holds result of geocoding. Connection result will indicate whether request was successful and Location
    /// object will hold a FullLocation object. If the request was not successful FullLocation object will hold the original location
    /// or the address with coordinates "0, 0".
    /// </summary>
    public class GeocodeResult : EventArgs
    {
        /// <summary>
        /// On failure the caller still gets a usable location: the original point for reverse
        /// geocoding, or the address at 0, 0 for forward geocoding.
        /// </summary>
        public GeocodeResult(EConnectionResult connectionResult, FullLocation location)
        {
            Location = location;
            ConnectionResult = connectionResult;
        }

        /// <summary>
        /// Indicates whether geocoding was successful.
        /// </summary>
        public EConnectionResult ConnectionResult { get; private set; }

        /// <summary>
        /// FullLocation object with address.
        /// </summary>
        public FullLocation Location { get; private set; }
    }

    /// <summary>
    /// Result of validating a profile with the server, with the last validated profile and a
    /// message.
    /// </summary>
    public class ProfileValidateResult : EventArgs
    {
        /// <summary>
        /// Holds the profile as the server validated it.
        /// </summary>
        public ServerValidationProfile LastValidatedProfile { get; set; }
        public string Message { get; set; }
        public EConnectionResult ConnectionResult { get; set; }
    }

    public class SaveResult
    {
        /// <summary>
        /// With no argument the result counts as InvalidReply, so a bare SaveResult never reads as
        /// a success.
        /// </summary>
        public SaveResult(EConnectionResult connectionResult = EConnectionResult.InvalidReply)
        {
            ConnectionResult = connectionResult;
        }

        /// <summary>
        /// Echoes the saved contact details and notification choices back to the caller.
        /// </summary>
        public SaveResult(EConnectionResult connectionResult, string email, string mobile, bool notifyByEmail,
            bool notifyBySms)
        {
            ConnectionResult = connectionResult;
            Email = email;
            Mobile = mobile;
            NotifyByEmail = notifyByEmail;
            NotifyBySms = notifyBySms;
        }

        public EConnectionResult ConnectionResult { get; private set; }

        public string Email { get; private set; }

        public string Mobile { get; private set; }

        public bool NotifyByEmail { get; private set; }

        public bool NotifyBySms { get; private set; }
    }

    /// <summary>
    /// Support messages are only meaningful when ConnectionResult is Ok.
    /// </summary>
    public class SupportMessageResult : EventArgs
    {
        public ISupportMessages SupportMessages { get; set; }
        public EConnectionResult ConnectionResult { get; set; }
    }

    /// <summary>
    /// Show Web Page event args
    /// </summary>
    public class ShowWebPageEventArgs:EventArgs
    {
        /// <summary>
        /// Gets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public string Url { get; private set; }

        /// <summary>
        /// The URL is stored as given, without checks.
        /// </summary>
        public ShowWebPageEventArgs(string url)
        {
            Url = url;
        }
     
    }
}
