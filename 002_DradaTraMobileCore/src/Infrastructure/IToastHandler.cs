/*
 * Handles a ToastMessage passed in by the caller.
 */
using DradaTra.Mobile.Core.Messages;

namespace DradaTra.Mobile.Core.Infrastructure
{
    public interface IToastHandler
    {
        void Handle(ToastMessage message);
    }
}
