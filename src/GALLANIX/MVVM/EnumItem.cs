/*
 * Pairs a value with the name shown for it, read-only after construction.
 */
namespace GALLANIX.MVVM
{
    public class EnumItem<T>
    {
        public T Item { get; private set; }
        public string DisplayName { get; private set; }

        public EnumItem(T item, string displayName)
        {
            Item = item;
            DisplayName = displayName;
        }
    }
}
