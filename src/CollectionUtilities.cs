using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TigerNutrition
{
    public static class CollectionUtilities
    {
        /// <summary>
        /// Replaces the whole content of the collection, which bound lists follow.
        /// </summary>
        public static void ReplaceRange<T>(ObservableCollection<T> collection, IEnumerable<T> items)
        {
            collection.Clear();
            foreach (var item in items)
                collection.Add(item);
        }

        /// <summary>
        /// Puts newItem in oldItem's place.
        /// </summary>
        public static void Replace<T>(ObservableCollection<T> collection, T oldItem, T newItem)
        {
            collection[collection.IndexOf(oldItem)] = newItem;
        }
    }
}
