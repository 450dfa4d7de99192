/*
 * Gives entities a single property-setter helper that stores a new value and notifies listeners
 * only when the value changed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TELTALIA.Models
{
    // Base of the entities whose changes the view models follow.
    public abstract class ObservableEntity : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Equal values skip both the assignment and the event; CallerMemberName fills propertyName
        /// with the calling setter's name.
        /// </summary>
        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
