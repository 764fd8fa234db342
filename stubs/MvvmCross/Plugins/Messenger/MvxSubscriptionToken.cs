// Stand-in for MvvmCross's MvxSubscriptionToken (Messenger plugin): keeps a weak subscription alive; Dispose ends it.
using System;

namespace MvvmCross.Plugins.Messenger
{
    public enum MvxReference
    {
        Weak,
        Strong
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _unsubscribe;
        private readonly object _handler;

        internal MvxSubscriptionToken(Guid id, Action unsubscribe, object handler)
        {
            Id = id;
            _unsubscribe = unsubscribe;
            _handler = handler;
        }

        public Guid Id { get; private set; }

        public void Dispose()
        {
            _unsubscribe();
        }
    }
}
