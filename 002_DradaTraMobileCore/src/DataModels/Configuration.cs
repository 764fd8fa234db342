/*
 * Holds the app's settings as plain settable properties behind IConfiguration: display text,
 * feature switches, server and notification values, an authority id and a default map position.
 * Only Location computes anything. It combines the optional Latitude and Longitude into a point
 * and falls back to the shared default when either one is missing.
 */
namespace DradaTra.Mobile.Core.DataModels
{
    public class Configuration : IConfiguration
    {
        public string DefaultAuthorityName { get; set; }

        public double DefaultAuthorityRadiusKm { get; set; }

        public string VersionNumber { get; set; }

        public string AppKey { get; set; }

        public int AuthorityId { get; set; }

        public string ApplicationTitle { get; set; }

        public bool DescriptionOptional { get; set; }

        public bool ShowNearbyForMyLaOnly { get; set; }

        public bool ShowEmergencyContactButton { get; set; }

        public string EmergencyContactNumber { get; set; }

        public string EmergencyContactMessage { get; set; }

        public bool UseTestSystemByDefault { get; set; }

        public bool ShowLocalInfo { get; set; }

        public bool ShowCommunityCleanUps { get; set; }

        public bool ShowGpsStatus { get; set; }

        public bool ShowPromotion { get; set; }

        public int LocalInfoAuthorityId { get; set; }

        public int WelcomeScreenButtonOffset { get; set; }

        public string BeginButtonText { get; set; }

        public string ReportsButtonText { get; set; }

        public string SettingsButtonText { get; set; }

        public string LocalInformationButtonText { get; set; }

        /// <summary>
        /// Latitude and Longitude are optional, and the Location property below uses them only when
        /// both are set.
        /// </summary>
        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public bool UseAuthoritysCategories { get; set; }

        public string ReportTags { get; set; }

        public string FixedCategoriesAuthorityName { get; set; }

        public string AboutUrl { get; set; }

        public string SafetyAlert { get; set; }

        public bool ShowNinetyDays { get; set; }

        public int? MaxPixelDimension { get; set; }

        public string GcmProjectId { get; set; }

        public string NotificationHubConnectionString { get; set; }

        public string NotificationHubName { get; set; }

        public string LanguageFolder { get; set; }

        public bool CaptureMobileNumber { get; set; }

        public bool CaptureVideoReports { get; set; }

        public string AppCenterAppSecret { get; set; }

        public bool ShowLastCouncilCommentWhenComplete { get; set; }

        /// <summary>
        /// Gets the Location that home page should display. 
        /// </summary>
        public Location Location
        {
            get
            {
                // Both coordinates must be present; for example, Latitude 51.5 with Longitude null
                // falls through to the default.
                if (Latitude.HasValue)
                {
                    // ReSharper disable once PossibleInvalidOperationException
                    if (Longitude.HasValue) return new Location(Latitude.Value, Longitude.Value);
                }

                // The default is the point 0,0, which Location.IsBadLocation reports as bad, so
                // callers can tell that no position was configured. The same static instance is
                // returned each time.
                return DataModels.Location.Default;
            }
        }
    }
}
