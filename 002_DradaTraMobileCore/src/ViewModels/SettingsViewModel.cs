/*
 * Backs the settings screen. Each bindable setting mirrors a value in the profile: it is loaded
 * once at construction and written back to the profile on every set. Changes to the
 * private-service switch or its address go through PublishServiceUrlChanged, which can post a
 * warning and a restart request on the messenger. It only does so once the initial load has
 * recorded baseline values. The local-information feed list holds the profile's settings for the
 * service's current authority and is rebuilt whenever a LocalInfoUpdated message arrives on the
 * main thread.
 */
using System;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.LocalInformation;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Localization;
using MvvmCross.Plugins.Messenger;
using System.Linq;
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        private readonly IProfile _profile;
        private readonly ILocalInfoService _localInfoService;
        private readonly IConfiguration _configuration;
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Holds the LocalInfoUpdated subscription. MvvmCross messenger subscriptions stay alive
        /// only while their token is referenced, so keeping it here ties the subscription to this
        /// view model.
        /// </summary>
        private MvxSubscriptionToken _localInfoUpdatedToken;

        private bool _enableNearbyReports;
        private bool _enableLocationServices;
        private bool _useTestServer;
        private string _testServerAddress;
        private EMapMode _mapOption;
        private string _localInfoTitle;
        private IList<LocalInfoFeedSettingWrapper> _localInfoFeedSettings;
        private string _localInfoFeedSettingsMessage;
        private bool _showLocalInfoFeedSettingsMessage;
        private bool _localInfoVisible;

        /// <summary>
        /// Previous values of UseTestServer and TestServerAddress. Each stays null until its setter
        /// first runs during LoadSettings, and that keeps the initial load from publishing warning
        /// or restart messages.
        /// </summary>
        private bool? _lastUseTestServer;
        private string _lastTestServerAddress;

        /// <summary>
        /// Each Language_ property looks up its text in TextSource by key on every read. Nothing is
        /// cached here.
        /// </summary>
        public string Language_EnableNearbyReports
        {
            get { return TextSource.GetText("Language_EnableNearbyReports"); }
        }

        public string Language_ServiceAddress
        {
            get { return TextSource.GetText("Language_ServiceAddress"); }
        }

        public string Language_PrivateServiceWarning
        {
            get { return TextSource.GetText("Language_PrivateServiceWarning"); }
        }
        public string Language_PrivateServiceWarningAgain
        {
            get { return TextSource.GetText("Language_PrivateServiceWarningAgain"); }
        }

        public string Language_ShowSafetyAlertText
        {
            get { return TextSource.GetText("Language_ShowSafetyAlertText"); }
        }

        public string Language_LocalInformation
        {
            get { return TextSource.GetText("Language_LocalInformation"); }
        }

        public string Language_UseLocationServices
        {
            get { return TextSource.GetText("Language_UseLocationServices"); }
        }

        public string Language_PrivateService
        {
            get { return TextSource.GetText("Language_PrivateService"); }
        }

        public string Language_UsePrivateService
        {
            get { return TextSource.GetText("Language_UsePrivateService"); }
        }

        public string Language_UsePrivateService_Description
        {
            get { return TextSource.GetText("Language_UsePrivateService_Description"); }
        }

        public string Language_PrivateServiceAddress
        {
            get { return TextSource.GetText("Language_PrivateServiceAddress"); }
        }

        public string Language_MapMode
        {
            get { return TextSource.GetText("Language_MapMode"); }
        }

        public string Language_MapMode_Description
        {
            get { return TextSource.GetText("Language_MapMode_Description"); }
        }

        /// <summary>
        /// Sets no services and loads no settings, so members that touch the profile, configuration
        /// or services depend on the other constructor.
        /// </summary>
        public SettingsViewModel() { }
        public SettingsViewModel(IProfile profile, ILocalInfoService localInfoService, IConfiguration configuration, IMvxMessenger messenger)
        {
            _profile = profile;
            _localInfoService = localInfoService;
            _configuration = configuration;
            _messenger = messenger;
            // The handler runs on the main thread because it replaces LocalInfoFeedSettings and
            // the message properties, which are bound to the view.
            _localInfoUpdatedToken = messenger.SubscribeOnMainThread<LocalInfoUpdated>(UpdateLocalInfoFeedSettings);
            LoadSettings();
        }

        /// <summary>
        /// Copies profile values in through the public setters, so each value is also written back
        /// to the profile. The test-server setters record their baselines only after calling
        /// PublishServiceUrlChanged, so neither call publishes anything during this load.
        /// </summary>
        private void LoadSettings()
        {
            UseTestServer = _profile.UseTestServers;
            EnableLocationServices = _profile.UseLocationServices;
            EnableNearbyReports = _profile.NearbyReportsEnabled;
            MapMode = _profile.MapMode;
            // A blank or whitespace-only stored address is replaced by a built-in default, and the
            // setter then saves that default into the profile.
            TestServerAddress = string.IsNullOrWhiteSpace(_profile.TestServerAddress) ? "https://apitest.service.example" : _profile.TestServerAddress;
            LocalInfoTitle = Language_MoreOnMyCity;
            LocalInfoVisible = _localInfoService.Visible;
            SetLocalInfoFeedSettings();
        }

        /// <summary>
        /// True whenever the configuration carries a non-empty safety alert text.
        /// </summary>
        public bool SafetyAlertEnabled
        {
            get { return !String.IsNullOrEmpty(_configuration.SafetyAlert); }
        }

        public bool EnableNearbyReports
        {
            get => _enableNearbyReports;
            set
            {
                _enableNearbyReports = value;
                RaisePropertyChanged(() => EnableNearbyReports);
                _profile.NearbyReportsEnabled = value;
            }
        }

        public bool EnableLocationServices
        {
            get => _enableLocationServices;
            set
            {
                _enableLocationServices = value;
                RaisePropertyChanged(() => EnableLocationServices);
                _profile.UseLocationServices = value;
            }
        }

        public bool UseTestServer
        {
            get => _useTestServer;
            set
            {
                _useTestServer = value;
                _profile.UseTestServers = value;
                RaisePropertyChanged(() => UseTestServer);
                // Must run before _lastUseTestServer is updated, because PublishServiceUrlChanged
                // compares the new value against the previous one.
                PublishServiceUrlChanged();
                _lastUseTestServer = value;
            }
        }

        public string TestServerAddress
        {
            get => _testServerAddress;
            set
            {
                _testServerAddress = value;
                _profile.TestServerAddress = value;
                RaisePropertyChanged(() => TestServerAddress);
                // Runs before _lastTestServerAddress is updated, for the same comparison against
                // the previous address.
                PublishServiceUrlChanged();
                _lastTestServerAddress = value;
            }
        }

        public EMapMode MapMode
        {
            get => _mapOption;
            set
            {
                _mapOption = value;
                _profile.MapMode = value;
                RaisePropertyChanged(() => MapMode);
            }
        }

        /// <summary>
        /// Has no backing field and reads from and writes to the profile directly.
        /// </summary>
        public bool ShowSafetyAlertAtStartup
        {
            get => _profile.ShowSafetyAlertAtStartup;
            set
            {
                _profile.ShowSafetyAlertAtStartup = value;
                RaisePropertyChanged(() => ShowSafetyAlertAtStartup);
            }
        }

        public string LocalInfoTitle
        {
            get => _localInfoTitle;
            set
            {
                _localInfoTitle = value;
                RaisePropertyChanged(() => LocalInfoTitle);
            }
        }

        public bool LocalInfoVisible
        {
            get => _localInfoVisible;
            set
            {
                _localInfoVisible = value;
                RaisePropertyChanged(() => LocalInfoVisible);
            }
        }

        public IList<LocalInfoFeedSettingWrapper> LocalInfoFeedSettings
        {
            get => _localInfoFeedSettings;
            set
            {
                _localInfoFeedSettings = value;
                RaisePropertyChanged(() => LocalInfoFeedSettings);
            }
        }

        public string LocalInfoFeedSettingsMessage
        {
            get => _localInfoFeedSettingsMessage;
            set
            {
                _localInfoFeedSettingsMessage = value;
                RaisePropertyChanged(() => LocalInfoFeedSettingsMessage);
            }
        }

        public bool ShowLocalInfoFeedSettingsMessage
        {
            get => _showLocalInfoFeedSettingsMessage;
            set
            {
                _showLocalInfoFeedSettingsMessage = value;
                RaisePropertyChanged(() => ShowLocalInfoFeedSettingsMessage);
            }
        }

        /// <summary>
        /// Publishes the changed feed setting, with this view model as the sender, for whichever
        /// subscribers react to feed toggles.
        /// </summary>
        public void NotifyLocalInfoFeedSettingEnabledChanged(LocalInfoFeedSetting localInfoFeedSetting)
        {
            _messenger.Publish(new LocalInfoFeedSettingChanged(this, localInfoFeedSetting));
        }

        private void UpdateLocalInfoFeedSettings(LocalInfoUpdated localInfoUpdated)
        {
            SetLocalInfoFeedSettings();
        }

        /// <summary>
        /// Rebuilds the feed list from scratch. When the service has an authority id, only profile
        /// settings with that id are kept, each wrapped with a reference to this view model.
        /// Without an id the list is empty.
        /// </summary>
        private void SetLocalInfoFeedSettings()
        {
            LocalInfoFeedSettings = _localInfoService.FeedCategories.AuthorityId.HasValue
                ? _profile.LocalInfoFeedSettings.Where(s => s.AuthorityId == _localInfoService.FeedCategories.AuthorityId).Select(s => new LocalInfoFeedSettingWrapper(s, this)).ToList()
                : new List<LocalInfoFeedSettingWrapper>(0);

            // The explanatory message appears only when no feed settings matched and the service
            // asks for feed information to be shown. Otherwise the message is hidden and cleared.
            if (!LocalInfoFeedSettings.Any() && _localInfoService.ShowFeedsInformation)
            {
                ShowLocalInfoFeedSettingsMessage = true;
                LocalInfoFeedSettingsMessage = _localInfoService.FeedsInformation;
            }
            else
            {
                ShowLocalInfoFeedSettingsMessage = false;
                LocalInfoFeedSettingsMessage = String.Empty;
            }
        }

        /// <summary>
        /// Compares the current switch and address with the values recorded before this change. It
        /// returns early while either baseline is still null, that is, during LoadSettings.
        /// </summary>
        private void PublishServiceUrlChanged()
        {
            if (_lastUseTestServer == null || _lastTestServerAddress == null)
                return;

            // Warns only when the switch goes from off to on. Turning it off gives no warning.
            if (_lastUseTestServer == false && UseTestServer)
                _messenger.Publish(new MessageBoxMessage(this, Language_PrivateServiceWarningAgain));

            // Example: switch on with address A, then the address changes to B: restart, no
            // warning. Switch off and the address changes: nothing is published, because the
            // address matters only while the test server is in use. Switch goes from on to off:
            // restart only.
            if (_lastUseTestServer != UseTestServer || (UseTestServer && _lastTestServerAddress != TestServerAddress))
                _messenger.Publish(new RestartData(this));
        }
    }
}
