using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Navigation;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.ViewModels
{
    /// <summary>
    /// The first screen: begin a report, or open reports, settings, local information or
    /// community clean-ups. The button texts come from the configuration, else from the
    /// "WelcomeViewModel" text set.
    /// </summary>
    public class WelcomeViewModel : BaseViewModel
    {
        private readonly IConfiguration _configuration;
        private readonly IBrandingService _brandingService;
        private readonly ISupportMessages _supportMessages;
        private readonly IProgressReport _progressReport;

        public WelcomeViewModel(IConfiguration configuration, IBrandingService brandingService, ISupportMessages supportMessages, IProgressReport progressReport)
        {
            _configuration = configuration;
            _brandingService = brandingService;
            _supportMessages = supportMessages;
            _progressReport = progressReport;
        }

        public override string Language_PageTitle => _configuration.ApplicationTitle ?? base.Language_PageTitle;
        public string BeginButtonText => _configuration.BeginButtonText ?? TextSource.GetText("Language_Begin");
        public string ReportsButtonText => _configuration.ReportsButtonText ?? TextSource.GetText("Language_Reports");
        public string SettingsButtonText => _configuration.SettingsButtonText ?? TextSource.GetText("Language_Settings");
        public string LocalInformationButtonText => _configuration.LocalInformationButtonText ?? Language_MoreOnMyCity;
        public string CommunityCleanUpsButtonText => TextSource.GetText("Language_CommunityCleanUps");
        public bool ShowLocalInfo => _configuration.ShowLocalInfo;
        public bool ShowCommunityCleanUps => _configuration.ShowCommunityCleanUps;

        /// <summary>
        /// A report begun here is a new one: the report in progress is reset first (one built at
        /// start-up would otherwise count as an update).
        /// </summary>
        public IMvxCommand BeginCommand => new MvxCommand(() =>
        {
            _progressReport.ResetReport();
            ShowViewModel<LocationViewModel>();
        });
        public IMvxCommand ReportsCommand => new MvxCommand(() => ShowViewModel<ReportsViewModel>());
        public IMvxCommand SettingsCommand => new MvxCommand(() => ShowViewModel<ProfileViewModel>());
        public IMvxCommand LocalInformationCommand => new MvxCommand(() => ShowViewModel<LocalInfoViewModel>());
        public IMvxCommand CommunityCleanUpsCommand => new MvxCommand(() => ShowViewModel<CommunityCleanUpsViewModel>());

        /// <summary>
        /// A switched-off version shows the end-of-life notice once; a deprecation message from
        /// the server shows its notice.
        /// </summary>
        public override async void Start()
        {
            base.Start();
            await _brandingService.LoadAuthorityBrandingAsync();
            if (_brandingService.AuthorityBranding?.SwitchOffVThree == true && !_brandingService.EndOfLifeMessageSeen)
            {
                _brandingService.EndOfLifeMessageSeen = true;
                ChangePresentation(new ShowEndOfLifeViewHint());
            }
            else if (!string.IsNullOrEmpty(_supportMessages.DeprecatedMessage))
            {
                ShowViewModel<DeprecatedViewModel>();
            }
        }
    }
}
