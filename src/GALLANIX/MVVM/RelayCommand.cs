using System;
using System.ComponentModel;

namespace GALLANIX.MVVM
{
    /// <summary>
    /// Command whose availability is asked from canExecute again whenever one of the sources changes a property.
    /// </summary>
    public class RelayCommand : BaseCommand
    {
        private readonly Func<object, bool> _canExecute;

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute, params INotifyPropertyChanged[] sources)
            : base(execute)
        {
            _canExecute = canExecute;
            foreach (var source in sources)
            {
                source.PropertyChanged += (sender, args) => UpdateCanExecute();
            }
        }

        public override bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }
    }
}
