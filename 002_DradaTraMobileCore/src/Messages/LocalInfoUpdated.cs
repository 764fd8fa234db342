/*
 * Messenger message, visible only inside this assembly, that carries updated local information
 * feed categories to subscribers along with the publishing sender.
 */
using DradaTra.Mobile.Core.DataModels.LocalInformation;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.Messages
{
    /// <summary>
    /// Local info notification message.
    /// </summary>
    internal class LocalInfoUpdated : MvxMessage
    {
        public IFeedCategories FeedCategories { get; private set; }

        public LocalInfoUpdated(object sender, IFeedCategories feedCategories) : base(sender)
        {
            FeedCategories = feedCategories;
        }
    }
}
