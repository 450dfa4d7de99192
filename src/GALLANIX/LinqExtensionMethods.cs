/*
 * Small helpers for sequences, observable collections and dictionaries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GALLANIX
{
    public static class LinqExtensionMethods
    {
        /// <summary>
        /// Builds a lazy sequence holding just the one item, so a single value can be passed where
        /// a sequence is needed.
        /// </summary>
        public static IEnumerable<T> Yield<T>(T item)
        {
            yield return item;
        }

        public static IEnumerable<T> Union<T>(this IEnumerable<T> source, T item)
        {
            // Enumerable.Union also drops duplicates from the source, so {1, 2, 2} with 3 gives 1,
            // 2, 3, and with 2 gives 1, 2.
            return Enumerable.Union(source, Yield(item));
        }

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }

        public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            // Setting through the indexer adds a missing key and overwrites an existing one.
            dictionary[key] = value;
        }

        /// <summary>
        /// Calls create only when the key is missing, then stores its result, so later calls with
        /// the same key return that stored value.
        /// </summary>
        public static TValue GetOrCreate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, System.Func<TValue> create)
        {
            TValue value;
            if (!dictionary.TryGetValue(key, out value))
            {
                value = create();
                dictionary[key] = value;
            }
            return value;
        }
    }
}
