/*
 * Flattens an IProfile into one row of plain columns for storage and rebuilds it later. The two
 * nested objects, the last server validation attempt and the page profile, are spread into
 * prefixed columns. A Has flag beside each records whether the object existed, because the flat
 * columns alone cannot tell a missing object from one holding default values. The constructor
 * copies out of a live profile, and CopyToDataModel copies back into an existing one. Both must
 * list the same fields for a round trip to keep every value.
 */
namespace DradaTra.Mobile.Core.DataModels.Storage
{
    public class Profile
    {
        /// <summary>
        /// This parameterless constructor meets the new() constraint that DatabaseConnection puts
        /// on stored types, so a row can be created before its properties are filled.
        /// </summary>
        public Profile()
        {
        }

        public Profile(IProfile profile)
        {
            MapMode = profile.MapMode;
            CurrentLocalAuthorityId = profile.CurrentLocalAuthorityId;

            // With no validation attempt only the flag is set; the prefixed columns keep their
            // defaults of false and null.
            if (profile.LastServerValidationAttempt != null)
            {
                HasLastServerValidationAttempt = true;
                LastServerValidationAttemptCanAssignFromDevice = profile.LastServerValidationAttempt.CanAssignFromDevice;
                LastServerValidationAttemptCanBeAssignedTo = profile.LastServerValidationAttempt.CanBeAssignedTo;
                LastServerValidationAttemptCanCloseReports = profile.LastServerValidationAttempt.CanCloseReports;
                LastServerValidationAttemptCanMarkReportUnjustified = profile.LastServerValidationAttempt.CanMarkReportUnjustified;
                LastServerValidationAttemptCanSeeUnapprovedReports = profile.LastServerValidationAttempt.CanSeeUnapprovedReports;
                LastServerValidationAttemptCanViewAssignedReports = profile.LastServerValidationAttempt.CanViewAssignedReports;
                LastServerValidationAttemptEmail = profile.LastServerValidationAttempt.Email;
                LastServerValidationAttemptMobile = profile.LastServerValidationAttempt.Mobile;
                LastServerValidationAttemptNotifyByEmail = profile.LastServerValidationAttempt.NotifyByEmail;
                LastServerValidationAttemptNotifyBySms = profile.LastServerValidationAttempt.NotifyBySMS;
                LastServerValidationAttemptValidated = profile.LastServerValidationAttempt.Validated;
            }
            else
            {
                HasLastServerValidationAttempt = false;
            }

            NearbyReportsEnabled = profile.NearbyReportsEnabled;
            NumberOfDaysForPublishedReports = profile.NumberOfDaysForPublishedReports;

            // The page profile follows the same pattern: the flag records presence and the four
            // prefixed columns hold its values.
            if (profile.PageProfile != null)
            {
                HasPageProfile = true;
                PageProfileEmail = profile.PageProfile.Email;
                PageProfileMobile = profile.PageProfile.Mobile;
                PageProfileNotifyByEmail = profile.PageProfile.NotifyByEmail;
                PageProfileNotifyBySms = profile.PageProfile.NotifyBySMS;
            }
            else
            {
                HasPageProfile = false;
            }

            // The remaining values are copied one to one with no null handling here.
            // SearchExpression is only normalised on the way back, in CopyToDataModel.
            SearchExpression = profile.SearchExpression;
            TestServerAddress = profile.TestServerAddress;
            UseLocationServices = profile.UseLocationServices;
            UseTestServers = profile.UseTestServers;
            SafetyAlertShown = profile.SafetyAlertShown;
            ShowSafetyAlertAtStartup = profile.ShowSafetyAlertAtStartup;
            SwitchOffVersionThree = profile.SwitchOffVersionThree;
            MoreInfoUrl = profile.MoreInfoUrl;
        }

        public EMapMode MapMode { get; set; }

        public int CurrentLocalAuthorityId { get; set; }

        /// <summary>
        /// True only when the profile had a validation attempt at the time of copying.
        /// CopyToDataModel reads the prefixed columns below only when this is true.
        /// </summary>
        public bool HasLastServerValidationAttempt { get; set; }

        public bool LastServerValidationAttemptCanAssignFromDevice { get; set; }

        public bool LastServerValidationAttemptCanBeAssignedTo { get; set; }

        public bool LastServerValidationAttemptCanCloseReports { get; set; }

        public bool LastServerValidationAttemptCanMarkReportUnjustified { get; set; }

        public bool LastServerValidationAttemptCanSeeUnapprovedReports { get; set; }

        public bool LastServerValidationAttemptCanViewAssignedReports { get; set; }

        public string LastServerValidationAttemptEmail { get; set; }

        public string LastServerValidationAttemptMobile { get; set; }

        public bool LastServerValidationAttemptNotifyByEmail { get; set; }

        public bool LastServerValidationAttemptNotifyBySms { get; set; }

        public bool LastServerValidationAttemptValidated { get; set; }

        public bool NearbyReportsEnabled { get; set; }

        public int NumberOfDaysForPublishedReports { get; set; }

        /// <summary>
        /// Guards the four PageProfile columns in the same way that HasLastServerValidationAttempt
        /// guards its columns.
        /// </summary>
        public bool HasPageProfile { get; set; }

        public string PageProfileEmail { get; set; }

        public string PageProfileMobile { get; set; }

        public bool PageProfileNotifyByEmail { get; set; }

        public bool PageProfileNotifyBySms { get; set; }

        public string SearchExpression { get; set; }

        public string TestServerAddress { get; set; }

        public bool UseLocationServices { get; set; }

        public bool UseTestServers { get; set; }

        public bool SafetyAlertShown { get; set; }

        public bool ShowSafetyAlertAtStartup { get; set; }

        public bool SwitchOffVersionThree { get; set; }

        public string MoreInfoUrl { get; set; }

        /// <summary>
        /// Writes this row back into an existing profile. Plain values are always overwritten.
        /// Nested objects are replaced with new instances only when their Has flag is true; when
        /// the flag is false, the profile keeps whatever nested object it already had rather than
        /// being set to null.
        /// </summary>
        public void CopyToDataModel(IProfile profile)
        {
            profile.MapMode = MapMode;
            profile.CurrentLocalAuthorityId = CurrentLocalAuthorityId;

            if (HasLastServerValidationAttempt)
            {
                // A new ServerValidationProfile is built from the columns, so the profile never
                // shares an object with this row.
                profile.LastServerValidationAttempt = new ServerValidationProfile
                {
                    CanAssignFromDevice = LastServerValidationAttemptCanAssignFromDevice,
                    CanBeAssignedTo = LastServerValidationAttemptCanBeAssignedTo,
                    CanCloseReports = LastServerValidationAttemptCanCloseReports,
                    CanMarkReportUnjustified = LastServerValidationAttemptCanMarkReportUnjustified,
                    CanSeeUnapprovedReports = LastServerValidationAttemptCanSeeUnapprovedReports,
                    CanViewAssignedReports = LastServerValidationAttemptCanViewAssignedReports,
                    Email = LastServerValidationAttemptEmail,
                    Mobile = LastServerValidationAttemptMobile,
                    NotifyByEmail = LastServerValidationAttemptNotifyByEmail,
                    NotifyBySMS = LastServerValidationAttemptNotifyBySms,
                    Validated = LastServerValidationAttemptValidated
                };
            }

            profile.NearbyReportsEnabled = NearbyReportsEnabled;
            profile.NumberOfDaysForPublishedReports = NumberOfDaysForPublishedReports;

            if (HasPageProfile)
            {
                // Null email or mobile columns become empty strings, so a restored page profile
                // never holds null for them. For example, a stored null mobile comes back as an
                // empty string.
                profile.PageProfile = new PageProfile
                {
                    Email = PageProfileEmail ?? string.Empty,
                    Mobile = PageProfileMobile ?? string.Empty,
                    NotifyByEmail = PageProfileNotifyByEmail,
                    NotifyBySMS = PageProfileNotifyBySms
                };
            }

            // Null, empty and whitespace-only expressions are all restored as the empty string;
            // for example "   " becomes "". Any other value is kept unchanged, including its
            // surrounding spaces.
            profile.SearchExpression = string.IsNullOrWhiteSpace(SearchExpression) ? string.Empty : SearchExpression;
            profile.TestServerAddress = TestServerAddress;
            profile.UseLocationServices = UseLocationServices;
            profile.UseTestServers = UseTestServers;
            profile.SafetyAlertShown = SafetyAlertShown;
            profile.ShowSafetyAlertAtStartup = ShowSafetyAlertAtStartup;
            profile.SwitchOffVersionThree = SwitchOffVersionThree;
            profile.MoreInfoUrl = MoreInfoUrl;
        }
    }
}
