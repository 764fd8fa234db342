/*
 * Declares the startup settings an implementation supplies: authority defaults, feature switches,
 * button labels, notification settings and an optional fixed location.
 */
namespace DradaTra.Mobile.Core.DataModels
{
    /// <summary>
    /// Contains startup configuration data for the application.
    /// </summary>
    public interface IConfiguration
    {
        string DefaultAuthorityName { get; set; }
        double DefaultAuthorityRadiusKm { get; set; }
        string VersionNumber { get; set; }
        string AppKey { get; set; }
        /// <summary>
        /// AuthorityId and LocalInfoAuthorityId are separate values, so local information can be
        /// tied to a different authority than reports.
        /// </summary>
        int AuthorityId { get; set; }
        string ApplicationTitle { get; set; }
        bool DescriptionOptional { get; set; }
        bool ShowNearbyForMyLaOnly { get; set; }
        bool ShowEmergencyContactButton { get; set; }
        string EmergencyContactNumber { get; set; }
        string EmergencyContactMessage { get; set; }
        bool UseTestSystemByDefault { get; set; }
        bool ShowLocalInfo { get; set; }
        bool ShowCommunityCleanUps { get; set; }
        bool ShowPromotion { get; set; }
        bool ShowNinetyDays { get; set; }
        /// <summary>
        /// Nullable, so a missing value is distinct from any pixel limit and callers must handle
        /// null.
        /// </summary>
        int? MaxPixelDimension { get; set; }
        int LocalInfoAuthorityId { get; set; }
        int WelcomeScreenButtonOffset { get; set; }
        string BeginButtonText { get; set; }
        string ReportsButtonText { get; set; }
        string SettingsButtonText { get; set; }
        string LocalInformationButtonText { get; set; }
        string SafetyAlert { get; set; }
        /// <summary>
        /// Latitude and Longitude are both nullable and settable, while Location below has only a
        /// getter, so any location built from them comes from the implementation.
        /// </summary>
        double? Latitude { get; set; }
        double? Longitude { get; set; }
        Location Location { get; }
        string ReportTags { get; set; }
        string FixedCategoriesAuthorityName { get; set; }
        string AboutUrl { get; set; }
        /// <summary>
        /// The GCM project id, the hub connection string and the hub name are the settings these
        /// properties hold for push notifications.
        /// </summary>
        string GcmProjectId { get; set; }
        string NotificationHubConnectionString { get; set; }
        string NotificationHubName { get; set; }
        string LanguageFolder { get; set; }
        bool CaptureMobileNumber { get; set; }
        bool ShowGpsStatus { get; set; }
        bool CaptureVideoReports { get; set; }
        string AppCenterAppSecret { get; set; }
        bool ShowLastCouncilCommentWhenComplete { get; set; }
    }
}
