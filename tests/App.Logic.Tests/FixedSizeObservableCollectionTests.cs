/*
 * Checks that a collection built with capacity 3 keeps only its newest items, and that each item
 * dropped on overflow raises one Remove notification.
 */
using System.Collections.Specialized;
using System.Linq;
using JaldeVia.Test.Logic;
using Xunit;

namespace App.Logic.Tests
{
    public class FixedSizeObservableCollectionTests
    {
        [Fact]
        public void KeepsTheLatestItemsUpToItsCapacity()
        {
            var points = new FixedSizeObservableCollection<int>(3);
            var removed = 0;
            points.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Remove)
                    removed++;
            };

            for (int i = 1; i <= 3; i++)
                points.Add(i);
            Assert.Equal(new[] { 1, 2, 3 }, points.ToArray());
            Assert.Equal(0, removed);

            // Each add past capacity drops the oldest item: 4 pushes out 1, 5 pushes out 2, giving
            // two Remove events.
            points.Add(4);
            points.Add(5);
            Assert.Equal(new[] { 3, 4, 5 }, points.ToArray());
            Assert.Equal(2, removed);
        }
    }
}
