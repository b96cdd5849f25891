using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TigerNutrition
{
    /// <summary>
    /// A titled group of items, shown as one section of a grouped list.
    /// </summary>
    public class ObservableCollectionWithTitle<T> : ObservableCollection<T>
    {
        public ObservableCollectionWithTitle(string title, IEnumerable<T> items) : base(items)
        {
            Title = title;
        }

        public ObservableCollectionWithTitle(IEnumerable<T> items, string title) : this(title, items)
        {
        }

        public string Title { get; set; }
        public string ImageFile { get; set; }
    }
}
