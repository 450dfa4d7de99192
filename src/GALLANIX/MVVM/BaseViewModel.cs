/*
 * Base for view models: raises PropertyChanged under the given property name, and does nothing
 * when no one listens.
 */
using System.ComponentModel;

namespace GALLANIX.MVVM
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
