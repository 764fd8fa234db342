/*
 * Keeps the locally held profile page in step with the server through the profile data provider.
 * It reports problems by publishing toast or message-box messages on the messenger. Save pushes
 * edits only when the local profile passes its own validation check, then copies back the values
 * the server returned. Validate and ReloadValidatedAccount both fetch the server's profile and
 * send an Ok reply through one private helper that overwrites the page fields and records the
 * validation attempt. ReloadValidatedAccount does nothing until that recorded attempt says the
 * profile was validated.
 */
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Plugins.JsonLocalization;
using MvvmCross.Plugins.Messenger;
using DradaTra.Mobile.Core.EventArguments;
using MvvmCross.Localization;

namespace DradaTra.Mobile.Core.Services
{
    public class ProfileService : IProfileService
    {
        private readonly IMvxMessenger _messenger;
        private readonly IProfile _profile;
        private readonly IProfileData _profileData;
        private readonly IMvxTextProviderBuilder _builder;


        /// <summary>
        /// A new binder is built on every access, and localized texts are looked up under the
        /// namespace and type names given here.
        /// </summary>
        public IMvxLanguageBinder TextSource
        {
            get { return new MvxLanguageBinder("Lcs", "ProfileValidateViewModel"); }
        }

        public ProfileService(IMvxMessenger messenger, IProfile profile, IProfileData profileData, IMvxTextProviderBuilder builder)
        {
            _messenger = messenger;
            _profile = profile;
            _profileData = profileData;
            _builder = builder;
        }

        public async Task Save(string email, string mobile, bool notifyByEmail, bool notifyBySms)
        {
            // When the local check fails, nothing is sent and no message is published.
            if (_profile.IsPageProfileValidated())
            {
                // The provider takes mobile as its last argument, unlike the order of Save's own
                // parameters.
                var result = await _profileData.Save(email, notifyByEmail, notifyBySms, mobile);
                // Only InvalidReply stops here; any other connection result goes on to copy the
                // result's fields into the page.
                if (result.ConnectionResult == EConnectionResult.InvalidReply)
                {
                    _messenger.Publish(new ToastMessage(this, TextSource.GetText("Language_InvalidReply")));
                    return;
                }
                // The page takes the values the server echoed back, not the arguments, so it shows
                // what the server stored.
                _profile.PageProfile.Email = result.Email;
                _profile.PageProfile.Mobile = result.Mobile;
                _profile.PageProfile.NotifyByEmail = result.NotifyByEmail;
                _profile.PageProfile.NotifyBySMS = result.NotifyBySms;
            }
        }

        public async Task Validate(string email, ESendValidationEmail sendValidationEmail, bool showMessage)
        {
            var result = await _profileData.RetrieveProfile(email, sendValidationEmail);
            // Results other than Ok and InvalidReply publish nothing and leave the profile
            // untouched.
            switch (result.ConnectionResult)
            {
                case EConnectionResult.Ok:
                    ProfileDataOnRetrieveProfileOnSuccess(result, showMessage);
                    break;
                case EConnectionResult.InvalidReply:
                    _messenger.Publish(new MessageBoxMessage(this, TextSource.GetText("Language_ValidateProfileFailed"), TextSource.GetText("Language_InvalidReply")));
                    break;
            }
        }

        public async Task ReloadValidatedAccount()
        {
            // With no recorded attempt, or a failed one, there is no validated email to reload
            // from.
            if (_profile.LastServerValidationAttempt == null || !_profile.LastServerValidationAttempt.Validated)
            {
                return;
            }

            // DontSend keeps a background reload from asking the server to send a validation
            // email.
            var result = await _profileData.RetrieveProfile(_profile.PageProfile.Email, ESendValidationEmail.DontSend);

            // A failed reload is ignored silently, and showMessage is false so no server message
            // appears.
            if (result.ConnectionResult == EConnectionResult.Ok)
            {
                ProfileDataOnRetrieveProfileOnSuccess(result, false);
            }
        }

        private void ProfileDataOnRetrieveProfileOnSuccess(ProfileValidateResult args, bool showMessage)
        {
            // The attempt is recorded before anything else, so ReloadValidatedAccount's guard sees
            // this reply even when it is not validated.
            _profile.LastServerValidationAttempt = args.LastValidatedProfile;
            if (args.LastValidatedProfile.Validated)
            {
                // An empty email or mobile from the server does not erase the local value, but
                // both notify flags are always copied.
                if(!string.IsNullOrEmpty(args.LastValidatedProfile.Email))
                {
                    _profile.PageProfile.Email = args.LastValidatedProfile.Email;
                }
                if(!string.IsNullOrEmpty(args.LastValidatedProfile.Mobile))
                {
                    _profile.PageProfile.Mobile = args.LastValidatedProfile.Mobile;
                
                }
                _profile.PageProfile.NotifyByEmail = args.LastValidatedProfile.NotifyByEmail;
                _profile.PageProfile.NotifyBySMS = args.LastValidatedProfile.NotifyBySMS;
            }
            else
            {
                // For an unvalidated profile the page is reset, then the server's email, when
                // present, is put back so the page still shows it.
                _profile.PageProfile.SetDefaults();
                if (!string.IsNullOrEmpty(args.LastValidatedProfile.Email))
                {
                    _profile.PageProfile.Email = args.LastValidatedProfile.Email;
                }
            }
            // The server's text is shown only when the caller asked for it and it is not blank.
            if (showMessage && !string.IsNullOrWhiteSpace(args.Message))
            {
                _messenger.Publish(new MessageBoxMessage(this, args.Message));
            }
        }
    }
}
