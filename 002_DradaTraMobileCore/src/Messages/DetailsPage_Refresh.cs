/*
 * A messenger message that carries nothing beyond its sender.
 */
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.Messages
{
    public class DetailsPage_Refresh : MvxMessage
    {
        public DetailsPage_Refresh(object sender) : base(sender)
        {
        }
    }
}
