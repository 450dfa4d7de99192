/*
 * An ICommand that runs a delegate with the command parameter, and can always execute unless a
 * subclass overrides CanExecute.
 */
using System;
using System.Windows.Input;

namespace GALLANIX.MVVM
{
    public class BaseCommand : ICommand
    {
        private readonly Action<object> _execute;

        public event EventHandler CanExecuteChanged;

        public BaseCommand(Action<object> execute)
        {
            _execute = execute;
        }

        /// <summary>
        /// Wraps the parameterless action and ignores the parameter.
        /// </summary>
        public BaseCommand(Action execute) : this(o => execute())
        {
        }

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        public void UpdateCanExecute()
        {
            // Bound controls listening to this event ask CanExecute again; RelayCommand calls this
            // when a source property changes.
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
