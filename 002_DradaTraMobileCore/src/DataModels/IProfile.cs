/*
 * Declares the user's profile: server validation result, capability flags, map and location
 * preferences, server addresses and local-information feed settings, with methods to check email,
 * set notification options, filter feeds and reset.
 */
using System.Collections.Generic;
using DradaTra.Mobile.Core.DataModels.LocalInformation;

namespace DradaTra.Mobile.Core.DataModels
{
    /// <summary>
    /// A set of user profile details used mainly to validate against a Reports website account. Note that the device Id
    /// relates to the AccountClient and not the FixMyStreet service.
    /// </summary>
    public interface IProfile
    {
        ServerValidationProfile LastServerValidationAttempt { get; set; }
        PageProfile PageProfile { get; set; }
        /// <summary>
        /// These capability flags have only getters, so the implementation derives them and callers
        /// cannot set them.
        /// </summary>
        bool CanIncludeUnapproved { get; }
        bool CanMarkReportUnjustified { get; }
        bool CanCloseReports { get; }
        bool CanAssignFromDevice { get; }
        bool CanViewAssignedReports { get; }
        bool NearbyReportsEnabled { get; set; }
        EMapMode MapMode { get; set; }
        bool UseTestServers { get; set; }
        bool UseLocationServices { get; set; }
        int CurrentLocalAuthorityId { get; set; }
        int NumberOfDaysForPublishedReports { get; set; }
        string SearchExpression { get; set; }
        /// <summary>
        /// TestServerAddress is settable, while ServerAddress and ServerAddressMobile have only
        /// getters and are produced by the implementation.
        /// </summary>
        string TestServerAddress { get; set; }
        string ServerAddress { get; }
        string ServerAddressMobile { get; }
        List<LocalInfoFeedSetting> LocalInfoFeedSettings { get; set; }
        bool SafetyAlertShown { get; set; }
        bool ShowSafetyAlertAtStartup { get; set; }
        bool SwitchOffVersionThree { get; set; }
        string MoreInfoUrl { get; set; }

        bool IsPageProfileValidated();
        bool IsPageProfileEmailWellFormed();
        /// <summary>
        /// The flag decides whether an empty string passes the check.
        /// </summary>
        bool EmailOk(string email, bool emptyStringIsOk);
        bool ShowSaveButton();
        void SetMobile(string mobile);
        /// <summary>
        /// Takes a nullable bool, so callers may pass null as well as true or false.
        /// </summary>
        void SetNotifyByEmail(bool? email);
        void SetNotifyBySms(bool? sms);
        void FilterFeeds(IList<Feed> feeds);
        void Reset();
    }
}
