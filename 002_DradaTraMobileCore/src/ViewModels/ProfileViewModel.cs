/*
 * Composes the profile screen from four child view models, building each one in the constructor
 * from the injected services, and exposes the configuration's mobile-capture flag.
 */
using MvvmCross.Plugins.Messenger;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.Services.Interfaces;

namespace DradaTra.Mobile.Core.ViewModels
{
    public class ProfileViewModel : BaseViewModel
    {
        private readonly IConfiguration _configuration;
        public HelpViewModel Help { get; set; }
        public PrivacyViewModel Privacy { get; set; }
        public ProfileValidateViewModel Profile { get; set; }
        public SettingsViewModel Settings { get; set; }

        public bool CaptureMobileNumber
        {
            get { return _configuration.CaptureMobileNumber; }
        }

        public ProfileViewModel(IMvxMessenger messenger, IProfile profile, IProfileService profileService, 
            ISupportMessages supportMessages, IConfiguration configuration, 
            ILocalInfoService localInfoService, IWebBrowserService webBrowserService)
        {
            _configuration = configuration;
            Help = new HelpViewModel(supportMessages, webBrowserService);
            Privacy = new PrivacyViewModel(supportMessages, webBrowserService);
            // Constructing the validate view model subscribes it to ProfileReloadedMessage and
            // loads the stored profile immediately, so it reflects the profile as soon as this
            // parent view model is created.
            Profile = new ProfileValidateViewModel(messenger, profile, profileService, supportMessages, configuration);
            Settings = new SettingsViewModel(profile, localInfoService, configuration, messenger);
        }
    }
}
