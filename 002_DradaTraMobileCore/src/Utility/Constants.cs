/*
 * Builds the relative request paths for the server's v1, v2 and MobileService.svc endpoints, and
 * holds the XML namespace used to read element names in its replies. Each builder joins fixed path
 * text with its arguments, passing strings through Esc and numbers through Num, so no builder
 * needs its own escaping or culture handling. Esc also turns a null string into an empty parameter
 * value, so a missing e-mail or key still gives a well-formed query.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using DradaTra.Mobile.Core.DataModels;

namespace DradaTra.Mobile.Core.Utility
{
    /// <summary>
    /// The XML namespace of the service's replies and the request paths, relative to the server
    /// address; query values are escaped and numbers written in the invariant culture.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// XNamespace converts implicitly from a string, and adding a local name to it, as in
        /// LCSNameSpace + "Name", gives the qualified element name for lookups in a reply.
        /// </summary>
        public static readonly XNamespace LCSNameSpace = "http://schemas.datacontract.org/2004/07/LCS";

        public static string SendReport()
        {
            return "v2/reports";
        }

        public static string BuildVideoUrl_Create()
        {
            return "v2/videos";
        }

        public static string BuildVideoUrl_UploadSegment(Guid videoId, int blobIndex)
        {
            // A Guid joined to a string uses its default format, lowercase hex in 8-4-4-4-12
            // groups with hyphens; blob index 3 gives v2/videos/{that guid}/blobs/3.
            return "v2/videos/" + videoId + "/blobs/" + Num(blobIndex);
        }

        public static string BuildVideoUrl_Complete(Guid videoId)
        {
            return "v2/videos/" + videoId + "/complete";
        }

        public static string BuildCategoriesV2Url_Retrieve(string email, double latitude, double longitude)
        {
            // Num keeps the decimal point whatever the device's culture, so latitude 51.5 stays
            // 51.5 and never becomes 51,5.
            return "v2/categories?email=" + Esc(email) + "&latitude=" + Num(latitude) + "&longitude=" + Num(longitude);
        }

        /// <summary>
        /// All categories (sent through the V1 service) or, otherwise, those of one authority.
        /// </summary>
        public static string BuildCategoriesV2Url_Retrieve(string authorityId, string email, bool allCategories)
        {
            // With allCategories true the result is v1/categories whatever the other arguments
            // are; otherwise the authority id is escaped into the path, so "12" gives
            // v2/authorities/12/categories.
            return allCategories ? "v1/categories" : "v2/authorities/" + Esc(authorityId) + "/categories";
        }

        public static string CategoryReportsUrl(int categoryId)
        {
            return "v2/categories/" + Num(categoryId) + "/reports";
        }

        public static string PublishedReportsUrl(string email, int days)
        {
            return "v2/reports/published?email=" + Esc(email) + "&days=" + Num(days);
        }

        public static string AssignedReportsUrl(string email)
        {
            return "v2/reports/assigned?email=" + Esc(email);
        }

        public static string NearbyReportsUrl(double latitude, double longitude, bool excludeUnapproved, int days)
        {
            // Booleans are written as lowercase true or false by hand, because bool.ToString would
            // give True or False.
            return "v2/reports/nearby?latitude=" + Num(latitude) + "&longitude=" + Num(longitude)
                + "&excludeUnapproved=" + (excludeUnapproved ? "true" : "false") + "&days=" + Num(days);
        }

        public static string NudgeUrl(Guid reportId, string comment)
        {
            return "v1/reports/" + reportId + "/nudge?comment=" + Esc(comment);
        }

        public static string AssetsUrl(double latitude, double longitude)
        {
            return "v2/assets?latitude=" + Num(latitude) + "&longitude=" + Num(longitude);
        }

        public static string AddressUrl(double latitude, double longitude)
        {
            return "v2/addresses?latitude=" + Num(latitude) + "&longitude=" + Num(longitude);
        }

        public static string AddressUrl(string postcode)
        {
            return "v2/addresses?postcode=" + Esc(postcode);
        }

        public static string BrandingUrl(int authorityId)
        {
            return "v2/authorities/" + Num(authorityId) + "/branding";
        }

        public static string AdvertsUrl()
        {
            return "v2/adverts";
        }

        public static string AdvertShownUrl(int advertId)
        {
            return "v2/adverts/" + Num(advertId) + "/shown";
        }

        public static string AdvertClickedUrl(int advertId)
        {
            return "v2/adverts/" + Num(advertId) + "/clicked";
        }

        public static string BuildProfileUrl_Retrieve(string email, ESendValidationEmail sendValidationEmail, string deviceId, string appKey)
        {
            // The enum is joined through its ToString, so a defined value appears as its member
            // name rather than its number.
            return "MobileService.svc/Profile?email=" + Esc(email) + "&sendValidationEmail=" + sendValidationEmail
                + "&deviceId=" + Esc(deviceId) + "&appKey=" + Esc(appKey);
        }

        public static string BuildProfileUrl_Save(string email, string deviceId, string appKey, bool emailNotify, bool smsNotify, string mobile)
        {
            return "MobileService.svc/Profile/Save?email=" + Esc(email) + "&deviceId=" + Esc(deviceId) + "&appKey=" + Esc(appKey)
                + "&emailNotify=" + (emailNotify ? "true" : "false") + "&smsNotify=" + (smsNotify ? "true" : "false")
                + "&mobile=" + Esc(mobile);
        }

        public static string BuildHelpTextUrl_Retrieve(string authorityId, string appKey)
        {
            return "MobileService.svc/HelpText?authorityId=" + Esc(authorityId) + "&appKey=" + Esc(appKey);
        }

        public static string BuildLocalAuthorityUrl_Retrieve(string appKey, double latitude, double longitude)
        {
            return "MobileService.svc/LocalAuthority?appKey=" + Esc(appKey) + "&latitude=" + Num(latitude) + "&longitude=" + Num(longitude);
        }

        public static string GeocodeUrl(string address, int laid, double latitude, double longitude)
        {
            return "MobileService.svc/Geocode?address=" + Esc(address) + "&laid=" + Num(laid)
                + "&latitude=" + Num(latitude) + "&longitude=" + Num(longitude);
        }

        public static string ReverseGeocodeUrl(double latitude, double longitude)
        {
            return "MobileService.svc/ReverseGeocode?latitude=" + Num(latitude) + "&longitude=" + Num(longitude);
        }

        private static string Esc(string value)
        {
            // EscapeDataString escapes reserved characters too, so a.b+c@x becomes a.b%2Bc%40x and
            // the plus sign reaches the server as a plus, not a space.
            return Uri.EscapeDataString(value ?? string.Empty);
        }

        private static string Num(IFormattable value)
        {
            // Accepts any boxed int or double; for example, longitude -0.1275 is written as
            // -0.1275 in every culture.
            return value.ToString(null, CultureInfo.InvariantCulture);
        }
    }
}
