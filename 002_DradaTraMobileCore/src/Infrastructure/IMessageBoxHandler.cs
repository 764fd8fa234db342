/*
 * Handles a MessageBoxMessage passed in by the caller.
 */
using DradaTra.Mobile.Core.Messages;

namespace DradaTra.Mobile.Core.Infrastructure
{
    public interface IMessageBoxHandler
    {
        void Handle(MessageBoxMessage message);
    }
}
