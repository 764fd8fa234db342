// Stand-in for MvvmCross's IMvxViewModelLoader and MvxViewModelLoader: construct by IoC, Init by parameter name, then Start.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using MvvmCross.Platform;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request);
    }

    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        /// <summary>
        /// Each Init parameter takes the request value of the same name (converted to its type); a class
        /// parameter without one is built from the values matching its properties; others get their default.
        /// When Init returns a Task, Start runs once it has completed.
        /// </summary>
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request)
        {
            var viewModel = (IMvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            var init = request.ViewModelType.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == "Init")
                .OrderByDescending(m => m.GetParameters().Length)
                .FirstOrDefault();
            object result = null;
            if (init != null)
            {
                var values = request.ParameterValues ?? new Dictionary<string, object>();
                var arguments = init.GetParameters().Select(p => ReadParameter(p, values)).ToArray();
                try
                {
                    result = init.Invoke(viewModel, arguments);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    // Rethrows the exception from Init itself, where MvvmCross wraps a failed load
                    // in its own exception with this one as InnerException.
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            if (result is Task task)
            {
                StartAfter(task, viewModel);
            }
            else
            {
                viewModel.Start();
            }
            return viewModel;
        }

        private static async void StartAfter(Task init, IMvxViewModel viewModel)
        {
            await init;
            viewModel.Start();
        }

        private static object ReadParameter(ParameterInfo parameter, IDictionary<string, object> values)
        {
            if (TryGetValue(values, parameter.Name, out var value))
            {
                return ConvertValue(value, parameter.ParameterType);
            }
            var type = parameter.ParameterType;
            if (type.IsClass && type != typeof(string) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var instance = Activator.CreateInstance(type);
                foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite))
                {
                    if (TryGetValue(values, property.Name, out var propertyValue))
                    {
                        property.SetValue(instance, ConvertValue(propertyValue, property.PropertyType));
                    }
                }
                return instance;
            }
            return parameter.HasDefaultValue ? parameter.DefaultValue : DefaultOf(type);
        }

        private static bool TryGetValue(IDictionary<string, object> values, string name, out object value)
        {
            var match = values.FirstOrDefault(v => string.Equals(v.Key, name, StringComparison.OrdinalIgnoreCase));
            value = match.Value;
            return match.Key != null;
        }

        private static object ConvertValue(object value, Type type)
        {
            if (value == null)
            {
                return DefaultOf(type);
            }
            var target = Nullable.GetUnderlyingType(type) ?? type;
            // Passes a value of the target type through unchanged. In MvvmCross, request values
            // are strings, so Init receives objects only by parsing that text.
            if (target.IsInstanceOfType(value))
            {
                return value;
            }
            if (target == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            if (value is string text)
            {
                return target.IsEnum ? Enum.Parse(target, text, true) : TypeDescriptor.GetConverter(target).ConvertFromInvariantString(text);
            }
            if (target.IsEnum)
            {
                return Enum.ToObject(target, value);
            }
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        private static object DefaultOf(Type type)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }
}
