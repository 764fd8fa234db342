using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq.Expressions;

namespace DradaTra.Mobile.Core.Utility
{
    /// <summary>
    /// A list held in a property of its owner; Replace swaps its items and raises both the
    /// collection reset and the owner's PropertyChanged for that property.
    /// </summary>
    public class NotifyCollectionChanged<T> : ObservableCollection<T>
    {
        private readonly NotifyPropertyChanged _owner;
        private readonly Expression<Func<IList<T>>> _property;

        public NotifyCollectionChanged(NotifyPropertyChanged owner, Expression<Func<IList<T>>> property)
        {
            _owner = owner;
            _property = property;
        }

        public void Replace(IEnumerable<T> items)
        {
            Items.Clear();
            foreach (var item in items)
            {
                Items.Add(item);
            }

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            _owner.RaisePropertyChanged(_property);
        }
    }
}
