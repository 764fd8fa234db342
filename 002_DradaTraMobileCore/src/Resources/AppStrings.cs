/*
 * Fixed English texts built into the app: six labels for report statuses, a default link and text
 * for the help and privacy pages, and a default text for the profile page.
 */
namespace DradaTra.Mobile.Core.Resources
{
    /// <summary>
    /// Built-in texts: report status names and the support pages' defaults before the server's.
    /// </summary>
    public static class AppStrings
    {
        /// <summary>
        /// These are const, so their values are copied into each caller when it is compiled;
        /// changing one means rebuilding every project that reads it.
        /// </summary>
        public const string Status_Completed = "Completed";
        public const string Status_Open = "Open";
        public const string Status_InProgress = "In progress";
        public const string Status_Closed = "Closed";
        public const string Status_Unjustified = "Unjustified";
        public const string Status_Unknown = "Unknown";

        public const string HelpPageDefaultMoreInfoUrl = "https://www.reportapp.example/help";
        public const string HelpPageDefaultText = "Take a photo of the problem, check its location, choose a category and send your report to the council.";
        public const string PrivacyPageDefaultMoreInfoUrl = "https://www.reportapp.example/privacy";
        public const string PrivacyPageDefaultText = "Your e-mail address and reports are passed to the council responsible for the location so that it can deal with them.";
        public const string ProfilePageDefaultText = "Enter your e-mail address so that the council can keep you informed about your reports.";
    }
}
