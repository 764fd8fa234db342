// Stand-in for MvvmCross's IMvxMessenger (Messenger plugin).
using System;

namespace MvvmCross.Plugins.Messenger
{
    public interface IMvxMessenger
    {
        /// <summary>Delivers on the publisher's thread.</summary>
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak) where TMessage : MvxMessage;

        /// <summary>Delivers through the IMvxMainThreadDispatcher (else the IMvxViewDispatcher) in IoC, inline when there is none.</summary>
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak) where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }
}
