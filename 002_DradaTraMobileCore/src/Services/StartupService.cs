/*
 * Runs the app's start-up loading and repeats it when a RestartData message arrives. Initialize
 * loads saved state, starts the category refresh, and runs the help text, account reload and
 * adverts loads together. It then shows the safety alert and saves state. A RestartData message
 * reloads everything, or only the account when ProfileOnly is set. Each account reload is followed
 * by a ProfileReloadedMessage, whether or not anything was actually reloaded.
 */
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.Services
{
    public class StartupService : IStartupService, IAsyncInitialize
    {
        private readonly IMvxMessenger _messenger;
        private readonly IStateService _stateService;
        private readonly IProfile _profile;
        private readonly IConfiguration _configuration;
        private readonly ILocalInfoService _localInfoService;
        private readonly ICategoryService _categoryService;
        private readonly IHelpTextService _helpTextService;
        private readonly IProfileService _profileService;
        private readonly IAdvertService _advertService;

        /// <summary>
        /// We keep a reference to this token so the subscription is not collected by the GC
        /// </summary>
        private MvxSubscriptionToken _restartDataToken;

        public StartupService(IMvxMessenger messenger, IStateService stateService,
                              IProfile profile, IConfiguration configuration, ILocalInfoService localInfoService,
                              ICategoryService categoryService, IHelpTextService helpTextService, IProfileService profileService,
                              IAdvertService advertService)
        {
            _messenger = messenger;
            _stateService = stateService;
            _profile = profile;
            _configuration = configuration;
            _localInfoService = localInfoService;
            _categoryService = categoryService;
            _helpTextService = helpTextService;
            _profileService = profileService;
            _advertService = advertService;
            // The handler runs on the main thread, and the stored token keeps the subscription
            // alive for as long as this service lives.
            _restartDataToken = messenger.SubscribeOnMainThread<RestartData>(RestartData);
        }

        public async Task Initialize()
        {
            // State is loaded first so the profile values are in place before
            // ReloadValidatedAccount reads them.
            _stateService.LoadState();
            // The category refresh is not part of the awaited set below.
            LoadAllCategories();
            var helpTextTask = LoadHelpText();
            var accountTask = LoadAccount();
            var advertTask = LoadAdvertsAsync();

            // Because of ConfigureAwait(false), the steps after this may run off the main thread.
            await Task.WhenAll(helpTextTask, accountTask, advertTask).ConfigureAwait(false);
   
            // The alert comes after the loads, so it appears after the profile has been reloaded.
            ShowStartupMessage();

            // Saving after the alert persists the SafetyAlertShown flag just set.
            _stateService.SaveState();
        }

        /// <summary>
        /// Called by the messenger with nothing awaiting it, so the publisher does not wait for the
        /// reload to finish.
        /// </summary>
        private async void RestartData(RestartData message)
        {
            var accountTask = LoadAccount();
            // A profile-only restart returns before SaveState, so state is not saved on this path.
            if (message.ProfileOnly)
            {
                await accountTask.ConfigureAwait(false);
                return;
            }
            LoadAllCategories();
            var helpTextTask = LoadHelpText();
            var advertTask = LoadAdvertsAsync();

            await Task.WhenAll(helpTextTask, accountTask, advertTask).ConfigureAwait(false);

            _stateService.SaveState();
        }

        private void LoadAllCategories()
        {
            _categoryService.RefreshAllCategories();
        }

        private async Task LoadHelpText()
        {
            await _helpTextService.GetHelpText().ConfigureAwait(false);
        }

        private async Task LoadAccount()
        {
            await _profileService.ReloadValidatedAccount().ConfigureAwait(false);
            // Published even when the reload was skipped or failed, since ReloadValidatedAccount
            // returns quietly in those cases.
            _messenger.Publish(new ProfileReloadedMessage(this));
        }

        private async Task LoadAdvertsAsync()
        {
            await _advertService.LoadAdvertsAsync().ConfigureAwait(false);
        }

        private void ShowStartupMessage()
        {
            // The alert is due when the profile asks for it at every start, or when it has never
            // been shown. The flag is set even when the configured alert text is empty.
            if (_profile.ShowSafetyAlertAtStartup || !_profile.SafetyAlertShown)
            {
                _profile.SafetyAlertShown = true;
                if(!string.IsNullOrEmpty(_configuration.SafetyAlert))
                {
                    _messenger.Publish(new MessageBoxMessage(this, _configuration.SafetyAlert));
                }
            }
        }
    }
}
