/*
 * Stand-in for Prism's DelegateCommand (an outside library that no registry here serves): a
 * command that calls the given delegate; it can always execute.
 */
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public DelegateCommand(Action<T> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        event EventHandler ICommand.CanExecuteChanged
        {
            add { }
            remove { }
        }

        public void Execute(T parameter)
        {
            _execute(parameter);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return true;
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
        public DelegateCommand(Action execute)
            : base(_ => execute())
        {
        }

        public void Execute()
        {
            Execute(null);
        }
    }
}
