/*
 * Stand-in for Prism's DelegateCommand (an outside library that no registry here serves): a
 * command that calls the given delegate, with an optional CanExecute check.
 */
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T parameter)
        {
            return _canExecute?.Invoke(parameter) ?? true;
        }

        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
            {
                _execute(parameter);
            }
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(Convert(parameter));
        }

        void ICommand.Execute(object parameter)
        {
            Execute(Convert(parameter));
        }

        /// <summary>
        /// A parameter of another type (for example a double for a nullable double) is converted,
        /// and a missing one gives the default.
        /// </summary>
        private static T Convert(object parameter)
        {
            if (parameter == null)
            {
                return default(T);
            }
            if (parameter is T value)
            {
                return value;
            }
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)System.Convert.ChangeType(parameter, type);
        }
    }

    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action execute, Func<bool> canExecute = null)
            : base(_ => execute(), canExecute == null ? (Func<object, bool>)null : _ => canExecute())
        {
        }

        public void Execute()
        {
            Execute(null);
        }
    }
}
