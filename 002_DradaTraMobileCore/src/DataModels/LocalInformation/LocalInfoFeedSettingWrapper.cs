/*
 * Binds a LocalInfoFeedSetting to a settings toggle and reports each change to SettingsViewModel.
 */
using DradaTra.Mobile.Core.ViewModels;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.DataModels.LocalInformation
{
    public class LocalInfoFeedSettingWrapper
    {
        private readonly SettingsViewModel _settingsViewModel;

        public LocalInfoFeedSettingWrapper(LocalInfoFeedSetting setting, SettingsViewModel settingsViewModel)
        {
            Setting = setting;
            _settingsViewModel = settingsViewModel;
        }

        public LocalInfoFeedSetting Setting { get; private set; }

        public bool SettingEnabled
        {
            get { return Setting.Enabled; }
            set
            {
                // The flag is stored before the command runs, so the notification sees the new
                // value; assigning an unchanged value still notifies.
                Setting.Enabled = value;
                ToggleLocalInfoFeedSettingEnabledCommand.Execute();
            }
        }

        public IMvxCommand ToggleLocalInfoFeedSettingEnabledCommand
        {
            get
            {
                // A new command is built on each read, always targeting the current Setting
                // instance.
                return new MvxCommand(() => _settingsViewModel.NotifyLocalInfoFeedSettingEnabledChanged(Setting));
            }
        }
    }
}
