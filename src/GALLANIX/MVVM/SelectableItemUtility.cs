using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace GALLANIX.MVVM
{
    public static class SelectableItemUtility
    {
        /// <summary>
        /// Makes the collection show the data in its order: items of equal data keep their check state (and take the new data),
        /// new data gets a new item listened to by the handler, items without data are dropped.
        /// </summary>
        public static void MergeWithData<T>(ObservableCollection<SelectableItem<T>> collection, IEnumerable<T> data, Func<T, T, bool> equals, PropertyChangedEventHandler itemChanged)
        {
            var index = 0;
            foreach (var value in data)
            {
                var item = collection.Skip(index).FirstOrDefault(x => equals(x.Item, value));
                if (item == null)
                {
                    item = new SelectableItem<T>(value);
                    item.PropertyChanged += itemChanged;
                    collection.Insert(index, item);
                }
                else
                {
                    item.Item = value;
                    collection.Move(collection.IndexOf(item), index);
                }
                index++;
            }

            while (collection.Count > index)
            {
                collection[index].PropertyChanged -= itemChanged;
                collection.RemoveAt(index);
            }
        }
    }
}
