/*
 * Supplies MvvmCross JSON localization with the resource files for the app's text. The base class
 * receives "Lcs" and "LCSResources/Text" as its general namespace key and resource root folder.
 * ResourceFiles maps each namespace key to a file name under that folder.
 */
using System.Collections.Generic;
using MvvmCross.Plugins.JsonLocalization;

namespace DradaTra.Mobile.Core.Services
{
    public class TextProviderBuilder : MvxTextProviderBuilder
    {
        public TextProviderBuilder()
            : base("Lcs", "LCSResources/Text")
        {
           
        }

        protected override IDictionary<string, string> ResourceFiles
        {
            get
            {
                // Keys are the namespace names that text lookups use and values are file names.
                // Every entry uses the same name for both except General, which reads
                // GeneralStrings. Texts for a new view model need an entry here.
                var resourcesFiles = new Dictionary<string, string>
                                         {
                                             { "AssignedReportsViewModel", "AssignedReportsViewModel" },
                                             { "DetailsViewModel", "DetailsViewModel" },
                                             { "General", "GeneralStrings"},
                                             { "LocationViewModel", "LocationViewModel" },
                                             { "PhotoViewModel", "PhotoViewModel" },
                                             { "ProfileValidateViewModel", "ProfileValidateViewModel" },
                                             { "SettingsViewModel", "SettingsViewModel" },
                                             { "HelpViewModel", "HelpViewModel" },
                                             { "PrivacyViewModel", "PrivacyViewModel" },
                                             { "NudgeViewModel", "NudgeViewModel" },
                                             { "PublishedReportsViewModel", "PublishedReportsViewModel" },
                                             { "ReportsViewModel", "ReportsViewModel" },
                                             { "SavedReportsViewModel", "SavedReportsViewModel" },
                                             { "SendViewModel", "SendViewModel" },
                                             { "WelcomeViewModel", "WelcomeViewModel" },
                                             { "DeprecatedViewModel", "DeprecatedViewModel" },
                                             { "CommunityCleanUpViewModel", "CommunityCleanUpViewModel" },
                                             { "CommunityCleanUpUpdateViewModel", "CommunityCleanUpUpdateViewModel" },
                                             { "CommunityCleanUpsViewModel", "CommunityCleanUpsViewModel" }
                                         };

                // A new dictionary is built on every read of the property.
                return resourcesFiles;
            }
        }
    }
}
