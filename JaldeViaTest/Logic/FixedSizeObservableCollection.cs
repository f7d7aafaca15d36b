using System.Collections.ObjectModel;

namespace JaldeVia.Test.Logic
{
    /// <summary>
    /// Observable collection that keeps at most <see cref="Capacity"/> items: adding to a full
    /// collection first removes the oldest (first) item, so a chart bound to it shows the latest
    /// points.
    /// </summary>
    public class FixedSizeObservableCollection<T> : ObservableCollection<T>
    {
        public int Capacity { get; }

        public FixedSizeObservableCollection(int capacity)
        {
            Capacity = capacity;
        }

        protected override void InsertItem(int index, T item)
        {
            if (Count >= Capacity)
            {
                RemoveAt(0);
                index--;
            }

            base.InsertItem(index < 0 ? 0 : index, item);
        }
    }
}
