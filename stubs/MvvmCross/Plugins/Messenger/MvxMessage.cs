// Stand-in for MvvmCross's MvxMessage (Messenger plugin): the base of every message.
namespace MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; private set; }
    }
}
