using System;

namespace DradaTra.Mobile.Core.Utility
{
    public static class PopulatePrivacyUrl
    {
        /// <summary>
        /// The configured privacy link, or the fixed privacy policy address when it does not parse.
        /// </summary>
        public static Uri Execute(string privacyPageMoreInfoUrl)
        {
            Uri uri;
            return UriHelper.TryParse(privacyPageMoreInfoUrl, out uri) ? uri : new Uri("http://www.streetreports.example/Help/PrivacyPolicy");
        }
    }
}
