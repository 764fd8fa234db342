// Stand-in for MvvmCross's MvxNotifyPropertyChanged: INotifyPropertyChanged raised on the caller's thread.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace MvvmCross.Core.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        /// <summary>
        /// Invokes the handlers directly on the calling thread, where MvvmCross by default marshals
        /// the event to the main thread.
        /// </summary>
        public void RaisePropertyChanged(string whichProperty)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(whichProperty));
        }
    }
}
