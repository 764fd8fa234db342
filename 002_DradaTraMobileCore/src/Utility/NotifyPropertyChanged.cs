using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace DradaTra.Mobile.Core.Utility
{
    /// <summary>
    /// Base for models that raise PropertyChanged with the name of the property in an expression.
    /// </summary>
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }
    }
}
