/*
 * Messenger message with no payload beyond its sender, signalling that the profile was reloaded.
 */
using MvvmCross.Plugins.Messenger;



namespace DradaTra.Mobile.Core.Messages
{
    public class ProfileReloadedMessage : MvxMessage
    {
        public ProfileReloadedMessage(object sender)
            : base(sender)
        {
        }
    }
}
