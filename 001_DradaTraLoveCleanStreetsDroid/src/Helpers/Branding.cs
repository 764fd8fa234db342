/*
 * Supplies the app's fixed build configuration: title, app key, authority id, a latitude and
 * longitude, feature switches and notification settings, which are all null here. Each read of the
 * property builds a new Configuration object, so changes made to one returned instance are not
 * seen by later reads.
 */
using DradaTra.Mobile.Core.DataModels;

namespace DradaTra.LoveCleanStreets.Droid.Helpers
{
    public static class Branding
    {
        public static IConfiguration Configuration
        {
            get
            {
                return new Configuration
                {
                    VersionNumber = "v3.9.3",
                    AppKey = "YOUR_APP_KEY",
                    ApplicationTitle = "Riverside Report It",
                    AuthorityId = 251,
                    ShowLocalInfo = false,
                    ShowNearbyForMyLaOnly = false,
                    UseTestSystemByDefault = false,
                    Latitude = 51.491973,
                    Longitude = -0.224823,
                    GcmProjectId = null,
                    NotificationHubConnectionString = null,
                    NotificationHubName = null,
                    CaptureMobileNumber = true
                };
            }
        }
    }
}
