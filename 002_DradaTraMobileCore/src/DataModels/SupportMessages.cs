/*
 * Help, privacy, profile and deprecation texts, which start from the app string resources and can
 * be overwritten through the public setters.
 */
using DradaTra.Mobile.Core.Resources;

namespace DradaTra.Mobile.Core.DataModels
{
    public class SupportMessages : ISupportMessages
    {
        public string HelpPageMoreInfoUrl { get; set; }

        public string HelpPageText { get; set; }

        public string PrivacyPageMoreInfoUrl { get; set; }

        public string PrivacyPageText { get; set; }

        public string ProfilePageText { get; set; }

        public string DeprecatedMessage { get; set; }

        public SupportMessages()
        {
            HelpPageMoreInfoUrl = AppStrings.HelpPageDefaultMoreInfoUrl;
            HelpPageText = AppStrings.HelpPageDefaultText;
            PrivacyPageMoreInfoUrl = AppStrings.PrivacyPageDefaultMoreInfoUrl;
            PrivacyPageText = AppStrings.PrivacyPageDefaultText;
            ProfilePageText = AppStrings.ProfilePageDefaultText;
            // Unlike the other texts it has no resource default, so it starts empty until
            // something assigns it.
            DeprecatedMessage = string.Empty;
        }
    }
}
