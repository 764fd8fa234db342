using DradaTra.Mobile.Core.DataModels.LocalInformation;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.Messages
{
    /// <summary>
    /// Published when a local information feed setting changes, carrying the setting that changed.
    /// </summary>
    public class LocalInfoFeedSettingChanged : MvxMessage
    {
        public LocalInfoFeedSettingChanged(object sender, LocalInfoFeedSetting setting) : base(sender)
        {
            Setting = setting;
        }

        /// <summary>
        ///     Gets the local information feed setting.
        /// </summary>
        /// <value>
        ///     The <see cref="LocalInfoFeedSetting" />.
        /// </value>
        public LocalInfoFeedSetting Setting { get; private set; }
    }
}
