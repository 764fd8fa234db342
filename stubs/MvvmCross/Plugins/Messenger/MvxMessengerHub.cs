// Stand-in for MvvmCross's MvxMessengerHub (Messenger plugin). A weak subscription lives as long as its token.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Plugins.Messenger
{
    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly Dictionary<Type, List<Subscription>> _subscriptions = new Dictionary<Type, List<Subscription>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak) where TMessage : MvxMessage
        {
            return Add(deliveryAction, reference, action => action());
        }

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak) where TMessage : MvxMessage
        {
            return Add(deliveryAction, reference, action =>
            {
                if (Mvx.TryResolve<IMvxMainThreadDispatcher>(out var dispatcher) && dispatcher != null)
                {
                    dispatcher.RequestMainThreadAction(action);
                }
                else if (Mvx.TryResolve<IMvxViewDispatcher>(out var viewDispatcher) && viewDispatcher != null)
                {
                    viewDispatcher.RequestMainThreadAction(action);
                }
                else
                {
                    action();
                }
            });
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<Subscription> subscriptions;
            lock (_subscriptions)
            {
                // Messages are looked up by their runtime type here, whereas MvvmCross looks them
                // up by TMessage and uses the runtime type only when TMessage is MvxMessage
                // itself.
                if (!_subscriptions.TryGetValue(message.GetType(), out var list))
                {
                    return;
                }
                list.RemoveAll(s => s.Handler == null);
                subscriptions = list.ToList();
            }
            foreach (var subscription in subscriptions)
            {
                var handler = subscription.Handler;
                if (handler != null)
                {
                    subscription.Deliver(() => handler(message));
                }
            }
        }

        private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, MvxReference reference, Action<Action> deliver)
        {
            Action<object> handler = message => deliveryAction((TMessage)message);
            var subscription = new Subscription(handler, reference, deliver);
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var list))
                {
                    _subscriptions[typeof(TMessage)] = list = new List<Subscription>();
                }
                list.Add(subscription);
            }
            return new MvxSubscriptionToken(subscription.Id, () => Remove(typeof(TMessage), subscription.Id), handler);
        }

        private void Remove(Type messageType, Guid id)
        {
            lock (_subscriptions)
            {
                if (_subscriptions.TryGetValue(messageType, out var list))
                {
                    list.RemoveAll(s => s.Id == id);
                }
            }
        }

        private sealed class Subscription
        {
            private readonly WeakReference _weak;
            private readonly Action<object> _strong;

            public Subscription(Action<object> handler, MvxReference reference, Action<Action> deliver)
            {
                Id = Guid.NewGuid();
                Deliver = deliver;
                if (reference == MvxReference.Strong)
                {
                    _strong = handler;
                }
                else
                {
                    _weak = new WeakReference(handler);
                }
            }

            public Guid Id { get; private set; }

            public Action<Action> Deliver { get; private set; }

            /// <summary>Null once a weak subscription's token has been collected.</summary>
            public Action<object> Handler => _strong ?? (Action<object>)_weak.Target;
        }
    }
}
