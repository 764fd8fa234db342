// Stand-in for MvvmCross's MvxNavigatingObject: navigation handed to the IMvxViewDispatcher in IoC.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform;

namespace MvvmCross.Core.ViewModels
{
    public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// The public properties of parameterValuesObject (an anonymous object or any object) become the
        /// values that the view model's Init receives by parameter name.
        /// </summary>
        protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null) where TViewModel : IMvxViewModel
        {
            var request = new MvxViewModelRequest(typeof(TViewModel), ToDictionary(parameterValuesObject));
            return Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(request);
        }

        protected bool ChangePresentation(MvxPresentationHint hint)
        {
            return Mvx.Resolve<IMvxViewDispatcher>().ChangePresentation(hint);
        }

        private static IDictionary<string, object> ToDictionary(object values)
        {
            if (values == null)
            {
                return new Dictionary<string, object>();
            }
            if (values is IDictionary<string, object> dictionary)
            {
                return new Dictionary<string, object>(dictionary);
            }
            return values.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .ToDictionary(p => p.Name, p => p.GetValue(values));
        }
    }
}
