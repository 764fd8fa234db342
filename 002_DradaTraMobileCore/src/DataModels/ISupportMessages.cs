/*
 * Holds text for the help, privacy and profile pages, their more-info links and a deprecation
 * message.
 */
namespace DradaTra.Mobile.Core.DataModels
{
    public interface ISupportMessages
    {
        string HelpPageMoreInfoUrl { get; set; }
        string HelpPageText { get; set; }
        string PrivacyPageMoreInfoUrl { get; set; }
        string PrivacyPageText { get; set; }
        string ProfilePageText { get; set; }
        string DeprecatedMessage { get; set; }
    }
}
