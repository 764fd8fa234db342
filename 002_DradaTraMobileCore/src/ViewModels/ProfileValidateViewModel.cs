/*
 * Backs a profile screen where the user enters an email address, asks the server to validate it
 * and, once validated, may add a mobile number and choose email or SMS notifications. The
 * constructor builds the command collection, subscribes to ProfileReloadedMessage on the main
 * thread, fills the static texts and then calls LoadProfile, which copies the stored page profile
 * into the bound properties. The Email setter drives most of the state: a changed trimmed value
 * clears validation, submission, the mobile number and both notification flags, then CheckEmail
 * sets EmailOk and EmailWellFormed. ValidateCommand awaits the profile service and then reloads
 * from the profile, and SaveProfile writes the values back.
 */
using System;
using System.Linq.Expressions;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;

namespace DradaTra.Mobile.Core.ViewModels
{
    public class ProfileValidateViewModel : BaseViewModel
    {
        private readonly IMvxMessenger _messenger;
        private readonly IProfile _profile;
        private readonly IProfileService _profileService;
        private readonly ISupportMessages _supportMessages;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// The token is kept in a field because MvvmCross messenger subscriptions are weak by
        /// default and end once their token is garbage collected.
        /// </summary>
        private MvxSubscriptionToken _profileReloaded;

        /// <summary>
        /// True only while ValidateCommand awaits the service; the EmailOk getter reports false for
        /// that whole time.
        /// </summary>
        private bool _validationInProgress;

        private string _email;
        private bool _emailSubmitted;
        private bool _emailOk;
        private bool _notifyByEmail;
        private bool _notifyBySms;
        private bool _validated;
        private string _mobile;
        private string _profilePageText;

        private bool _emailWellFormed;
        private string _versionNumber;
        private Uri _privacyUrl;

        public IMvxCommandCollection Commands { get; private set; }

        public string Language_DeviceNotificationsTitle { get { return TextSource.GetText("Language_DeviceNotificationsTitle"); } }
        public string Language_EmailNotificationsTitle { get { return TextSource.GetText("Language_EmailNotificationsTitle"); } }
        public string Language_EmailTitle { get { return TextSource.GetText("Language_EmailTitle"); } }
        public string Language_EnterEmail { get { return TextSource.GetText("Language_EnterEmail"); } }
        public string Language_EnterMobile { get { return TextSource.GetText("Language_EnterMobile"); } }
        public string Language_InvalidReply { get { return TextSource.GetText("Language_InvalidReply"); } }
        public string Language_InvalidEmail { get { return TextSource.GetText("Language_InvalidEmail"); } }
        public string Language_MobileTitle { get { return TextSource.GetText("Language_MobileTitle"); } }
        public new string Language_NoInternet { get { return TextSource.GetText("Language_NoInternet"); } }
        public string Language_NotificationsTitle { get { return TextSource.GetText("Language_NotificationsTitle"); } }
        public string Language_PrivacyPolicyLink { get { return TextSource.GetText("Language_PrivacyPolicyLink"); } }
        public string Language_ProfileUsedFor { get { return TextSource.GetText("Language_ProfileUsedFor"); } }
        public string Language_TextNotificationsTitle { get { return TextSource.GetText("Language_TextNotificationsTitle"); } }
        public string Language_ValidateProfileFailed { get { return TextSource.GetText("Language_ValidateProfileFailed"); } }

        public ProfileValidateViewModel(IMvxMessenger messenger, IProfile profile, IProfileService profileService, 
            ISupportMessages supportMessages, IConfiguration configuration)
        {
            _messenger = messenger;
            _profile = profile;
            _profileService = profileService;
            _supportMessages = supportMessages;
            _configuration = configuration; 
            // Builds commands from this instance's methods by the MvvmCross naming convention, so
            // ValidateCommand below is exposed as a bindable command.
            Commands = new MvxCommandCollectionBuilder().BuildCollectionFor(this);

            // The subscription is made before LoadProfile, so any later ProfileReloadedMessage
            // refreshes the screen from the profile again.
            _profileReloaded = _messenger.SubscribeOnMainThread<ProfileReloadedMessage>(ProfileReloaded);

            PrivacyUrl = PopulatePrivacyUrl.Execute(_supportMessages.PrivacyPageMoreInfoUrl);
            ProfilePageText = _supportMessages.ProfilePageText;
            VersionNumber = _configuration.VersionNumber;

            // Runs last so the property setters fire change notifications with the values that
            // were loaded.
            LoadProfile();
        }

        public Uri PrivacyUrl
        {
            get { return _privacyUrl; }
            set
            {
                _privacyUrl = value;
                RaisePropertyChanged(() => PrivacyUrl);
            }
        }

        public bool ValidationInProgress
        {
            get { return _validationInProgress; }
            set
            {
                _validationInProgress = value;
                RaisePropertyChanged(() => ValidationInProgress);
                // EmailOk's getter reads this flag, so a binding on EmailOk must be told to
                // re-read it too.
                RaisePropertyChanged(() => EmailOk);
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                //when value changes
                if (String.Compare(_email, (value ?? String.Empty).Trim()) != 0)
                {
                    //all validation is out of date - resetting switches marked as requiring validation
                    Validated = false;
                    this.EmailSubmitted = false;
                    this.Mobile = String.Empty;
                    this.NotifyByEmail = false;
                    this.NotifyBySms = false;
                }
                _email = (value ?? String.Empty).Trim();
                if (String.IsNullOrWhiteSpace(Email))
                {
                    this.EmailOk = false;
                    // An empty address counts as well formed but not OK, so EmailWellFormed stays
                    // true while EmailOk is false.
                    this.EmailWellFormed = true;
                    //this waits until the primary validation switch has been submitted
                    this.Validated = false;
                }
                else
                {
                    // A non-empty address is checked against the profile, and both flags are set
                    // from that single result.
                    CheckEmail();
                }
                //fires state based button title change
                RaisePropertyChanged(() => Validated);
                RaisePropertyChanged(() => Email);
                // AllowNotifyByEmail depends on Email as well as Validated, so it must be
                // re-announced after every email change.
                RaisePropertyChanged(() => AllowNotifyByEmail);
            }
        }

        public bool EmailSubmitted
        {
            get { return _emailSubmitted; }
            set
            {
                _emailSubmitted = value;
                RaisePropertyChanged(() => EmailSubmitted);
                RaisePropertyChanged(() => ValidateButtonText);
            }
        }

        public bool EmailOk
        {
            get 
            {
                if (ValidationInProgress)
                {
                    return false; //sorts out a problem where message box returns having already triggered submit, and submit button is still enabled causing attachment of the hander twice
                }
                return _emailOk; 
            }
            set
            {
                _emailOk = value;
                RaisePropertyChanged(() => EmailOk);
            }
        }

        public bool EmailWellFormed
        {
            get { return _emailWellFormed; }
            set
            {
                _emailWellFormed = value;
                RaisePropertyChanged(() => EmailWellFormed);
            }
        }

        public bool NotifyByEmail
        {
            get { return _notifyByEmail; }
            set
            {
                _notifyByEmail = value;
                RaisePropertyChanged(() => NotifyByEmail); 
            }
        }

        public bool NotifyBySms
        {
            get { return _notifyBySms; }
            set
            {
                _notifyBySms = value;
                RaisePropertyChanged(() => NotifyBySms);
            }
        }

        public bool Validated
        {
            get { return _validated; }
            set
            {
                _validated = value;
                RaisePropertyChanged(() => Validated);
                RaisePropertyChanged(() => AllowMobile);
                RaisePropertyChanged(() => AllowNotifyByEmail);
                RaisePropertyChanged(() => AllowNotifyBySms);
                RaisePropertyChanged(() => ValidateButtonText);
            }
        }

        /// <summary>
        /// Yields three states: EmailSubmitted false gives Validate; submitted but not validated
        /// gives Confirm; submitted and validated gives Confirmed. The EmailSubmitted and Validated
        /// setters raise its change notification.
        /// </summary>
        public string ValidateButtonText
        {
            get
            {
                if (this.EmailSubmitted)
                {
                    if (Validated)
                    {
                        return base.Language_Confirmed;
                    }
                    return base.Language_Confirm;
                }
                else
                {
                    return base.Language_Validate;
                }
            }
        }

        public string Mobile
        {
            get { return _mobile; }
            set
            {
                _mobile = value;
                RaisePropertyChanged(() => Mobile);
                RaisePropertyChanged(() => AllowNotifyBySms);
            }
        }

        /// <summary>
        /// AllowMobile and the two Allow flags below are computed on every read, so the setters
        /// they depend on raise them explicitly.
        /// </summary>
        public bool AllowMobile { get { return Validated; } }
        
        public bool AllowNotifyByEmail { get { return Validated && !String.IsNullOrWhiteSpace(Email); } }

        public bool AllowNotifyBySms { get { return Validated && !String.IsNullOrWhiteSpace(Mobile); } }

        public string ProfilePageText
        {
            get { return _profilePageText; }
            set
            {
                _profilePageText = value;
                RaisePropertyChanged(() => ProfilePageText);
            }
        }

        public string VersionNumber
        {
            get { return _versionNumber; }
            set
            {
                _versionNumber = value;
                RaisePropertyChanged(() => VersionNumber);
            }
        }

        /// <summary>
        /// A validated profile goes to the service with all four values; otherwise the page profile
        /// is reset to its defaults and only the email is kept, which drops the mobile number and
        /// both notification choices.
        /// </summary>
        public void SaveProfile()
        {
            if (this.Validated)
            {
                _profileService.Save(this.Email, this.Mobile, this.NotifyByEmail, this.NotifyBySms);
            }
            else
            {
                _profile.PageProfile.SetDefaults();
                _profile.PageProfile.Email = this.Email;
            }
        }

        public bool CaptureMobileNumber
        {
            get { return _configuration.CaptureMobileNumber; }
        }

        /// <summary>
        /// async void so it can be bound as a command; a Validate that throws (a reply that can't be
        /// read) fails as an invalid reply does, and validation can be tried again.
        /// </summary>
        public async void ValidateCommand()
        {
            // Set before the await so EmailOk reads false and a second submit cannot start while
            // the call is running.
            ValidationInProgress = true;

            try
            {
                await _profileService.Validate(Email, ESendValidationEmail.UseFallback, true);
            }
            catch (Exception)
            {
                // The failure is only reported; execution continues to the lines below as it does
                // after a successful call.
                _messenger.Publish(new MessageBoxMessage(this, Language_ValidateProfileFailed, Language_InvalidReply));
            }

            // Both outcomes end here, clearing the flag and re-reading the profile so the screen
            // shows whatever state the service left behind.
            ValidationInProgress = false;
            LoadProfile();
        }

        private void CheckEmail()
        {
            bool ok = _profile.EmailOk(Email, true);
            EmailOk = ok;
            EmailWellFormed = ok;
        }

        private void ProfileReloaded(ProfileReloadedMessage message)
        {
            LoadProfile();
        }

        private void LoadProfile()
        {
            Email = _profile.PageProfile.Email;
            this.Mobile = _profile.PageProfile.Mobile;
            // This overrides the false value that the Email setter assigns when the address is
            // empty.
            this.Validated = _profile.IsPageProfileValidated();
            this.EmailSubmitted = (EmailOk && _profile.LastServerValidationAttempt.Email == Email);
            this.NotifyByEmail = _profile.PageProfile.NotifyByEmail;
            this.NotifyBySms = _profile.PageProfile.NotifyBySMS;
        }
    }
}
