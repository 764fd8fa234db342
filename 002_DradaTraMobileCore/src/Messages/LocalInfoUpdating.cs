/*
 * An internal messenger message that carries nothing beyond its sender.
 */
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.Messages
{
    internal class LocalInfoUpdating : MvxMessage
    {
        public LocalInfoUpdating(object sender) : base(sender)
        {
        }
    }
}
