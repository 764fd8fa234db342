/*
 * Carries an alert's title, text and link, and whether the welcome screen comes first.
 */
namespace DradaTra.Mobile.Core.DataModels
{
    public class ExternalLinkAlert : IAlert
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public string Url { get; set; }

        public bool ShowWelcomeFirst { get; set; }
    }
}
