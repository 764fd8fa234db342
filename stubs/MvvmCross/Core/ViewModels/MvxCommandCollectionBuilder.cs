// Stand-in for MvvmCross's IMvxCommandCollection and MvxCommandCollectionBuilder: commands made from the owner's XxxCommand methods.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Input;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxCommandCollection
    {
        /// <summary>The command for method "{name}Command", or null.</summary>
        ICommand this[string name] { get; }
    }

    public class MvxCommandCollectionBuilder
    {
        /// <summary>
        /// Each public method XxxCommand with at most one parameter becomes Commands["Xxx"]; a public bool
        /// property CanXxx is its CanExecute, re-raised when the owner raises PropertyChanged for it.
        /// </summary>
        public IMvxCommandCollection BuildCollectionFor(object owner)
        {
            const string suffix = "Command";
            var commands = new Dictionary<string, ICommand>();
            var methods = owner.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => !m.IsSpecialName && !m.IsGenericMethod && m.Name.Length > suffix.Length && m.Name.EndsWith(suffix, StringComparison.Ordinal) && m.GetParameters().Length <= 1);
            foreach (var method in methods)
            {
                var name = method.Name.Substring(0, method.Name.Length - suffix.Length);
                if (commands.ContainsKey(name))
                {
                    continue;
                }
                var canExecute = owner.GetType().GetProperty("Can" + name, BindingFlags.Public | BindingFlags.Instance);
                commands[name] = new MethodCommand(owner, method, canExecute != null && canExecute.PropertyType == typeof(bool) ? canExecute : null);
            }
            return new CommandCollection(commands);
        }

        private sealed class CommandCollection : IMvxCommandCollection
        {
            private readonly Dictionary<string, ICommand> _commands;

            public CommandCollection(Dictionary<string, ICommand> commands)
            {
                _commands = commands;
            }

            public ICommand this[string name] => _commands.TryGetValue(name, out var command) ? command : null;
        }

        private sealed class MethodCommand : MvxCommandBase
        {
            private readonly object _owner;
            private readonly MethodInfo _method;
            private readonly PropertyInfo _canExecute;

            public MethodCommand(object owner, MethodInfo method, PropertyInfo canExecute)
            {
                _owner = owner;
                _method = method;
                _canExecute = canExecute;
                if (canExecute != null && owner is INotifyPropertyChanged notifying)
                {
                    notifying.PropertyChanged += (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == canExecute.Name)
                        {
                            RaiseCanExecuteChanged();
                        }
                    };
                }
            }

            public override bool CanExecute(object parameter)
            {
                return _canExecute == null || (bool)_canExecute.GetValue(_owner);
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }
                var parameters = _method.GetParameters();
                var arguments = parameters.Length == 0 ? new object[0] : new[] { parameter ?? DefaultOf(parameters[0].ParameterType) };
                try
                {
                    _method.Invoke(_owner, arguments);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }

            private static object DefaultOf(Type type)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
        }
    }
}
