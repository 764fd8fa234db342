/*
 * Messenger message asking for data to be restarted; ProfileOnly is false unless the two-argument
 * constructor sets it.
 */
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.Messages
{
    public class RestartData : MvxMessage
    {
        public bool ProfileOnly { get; private set; }

        public RestartData(object sender) : base(sender)
        {
            ProfileOnly = false;
        }

        public RestartData(object sender, bool profileOnly) : base(sender)
        {
            ProfileOnly = profileOnly;
        }
    }
}
