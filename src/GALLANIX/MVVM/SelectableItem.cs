/*
 * Wraps a value with a check state and a display name for list views. Each setter raises
 * PropertyChanged, even when the value is unchanged.
 */
namespace GALLANIX.MVVM
{
    public class SelectableItem<T> : BaseViewModel
    {
        private T _item;
        private bool _isChecked;
        private string _displayName;

        public T Item
        {
            get { return _item; }
            set { _item = value; NotifyPropertyChanged("Item"); }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; NotifyPropertyChanged("IsChecked"); }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; NotifyPropertyChanged("DisplayName"); }
        }

        public SelectableItem(T item) : this(item, false)
        {
        }

        /// <summary>
        /// Fields are set directly, so construction raises no PropertyChanged, and DisplayName
        /// stays null until it is set.
        /// </summary>
        public SelectableItem(T item, bool isChecked)
        {
            _item = item;
            _isChecked = isChecked;
        }
    }
}
