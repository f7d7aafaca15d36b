using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace MapControl.Logic.Maps
{
    /// <summary>
    /// An ObservableCollection that adds or removes many items with one change notification
    /// listing them all.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            var added = items.ToList();
            if (added.Count == 0)
            {
                return;
            }
            var startIndex = Count;
            foreach (var item in added)
            {
                Items.Add(item);
            }
            RaiseChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, startIndex));
        }

        /// <summary>
        /// Each item removes the first equal item in the collection; items not found are skipped.
        /// </summary>
        public void RemoveRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            var removed = new List<T>();
            foreach (var item in items.ToList())
            {
                if (Items.Remove(item))
                {
                    removed.Add(item);
                }
            }
            if (removed.Count == 0)
            {
                return;
            }
            RaiseChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removed));
        }

        private void RaiseChanged(NotifyCollectionChangedEventArgs args)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(args);
        }
    }
}
