// Stand-in for MvvmCross's MvxAsyncCommand and MvxAsyncCommand<T>: ExecuteAsync can be awaited; Execute does not wait.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Core.ViewModels
{
    public class MvxAsyncCommand : MvxCommandBase
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public override bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public override async void Execute(object parameter)
        {
            await ExecuteAsync();
        }

        public Task ExecuteAsync()
        {
            return CanExecute(null) ? _execute() : Task.CompletedTask;
        }
    }

    public class MvxAsyncCommand<T> : MvxCommandBase
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public override bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(Cast<T>(parameter));
        }

        public override async void Execute(object parameter)
        {
            await ExecuteAsync(Cast<T>(parameter));
        }

        public Task ExecuteAsync(T parameter)
        {
            return CanExecute(parameter) ? _execute(parameter) : Task.CompletedTask;
        }
    }
}
