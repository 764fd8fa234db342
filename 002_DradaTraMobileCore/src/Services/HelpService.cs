/*
 * Loads the help, privacy, profile and deprecation texts for the configured authority and app key,
 * and copies them into the shared ISupportMessages object. Other code reads the texts from that
 * object, not from a return value. GetHelpText must complete before those readers see new text,
 * and the texts stay as they were when the response carries no support messages.
 */
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.EventArguments;
using DradaTra.Mobile.Core.Services.Interfaces;

using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.Services
{
    public class HelpService : IHelpTextService
    {
        private readonly IMvxMessenger _messenger;
        private readonly IProfileData _profileData;
        private readonly ISupportMessages _messages;
        private readonly IConfiguration _configuration;

        public HelpService(IMvxMessenger messenger, IProfileData profileData, ISupportMessages messages, IConfiguration configuration)
        {
            _messenger = messenger;
            _profileData = profileData;
            _messages = messages;
            _configuration = configuration;
        }

        public async Task GetHelpText()
        {
            var result = await _profileData.RetrieveHelpText(_configuration.AuthorityId, _configuration.AppKey);
            
            // A missing SupportMessages block leaves every existing text and URL untouched rather
            // than blanking them.
            if(result.SupportMessages == null)
                return;

            // All six fields are overwritten together from the same response, so a null field in
            // the response replaces the previously stored value with null.
            _messages.HelpPageMoreInfoUrl = result.SupportMessages.HelpPageMoreInfoUrl;
            _messages.HelpPageText = result.SupportMessages.HelpPageText;
            _messages.PrivacyPageMoreInfoUrl = result.SupportMessages.PrivacyPageMoreInfoUrl;
            _messages.PrivacyPageText = result.SupportMessages.PrivacyPageText;
            _messages.ProfilePageText = result.SupportMessages.ProfilePageText;
            _messages.DeprecatedMessage = result.SupportMessages.DeprecatedMessage;
        }       
    }
}
