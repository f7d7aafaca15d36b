/*
 * Holds sample chart data. At construction a collection of trip counts is filled with random
 * values. A separate fixed array holds three colored entries with month labels. SelectedEntry and
 * SelectedTripCount raise change notifications so that a chart view can bind its current
 * selection. The random generator is kept as a field and reused for every generated count.
 */
using System;

using SimpleCharts;
using SkiaSharp;

using WelteRo.ApiAccess;
using WelteRo.Models;

using Common;
using JaldeVia.Test.Logic;
using JaldeVia.Test.Models;

namespace JaldeVia.Test.ViewModels
{
    public class GraphsViewModel : ViewModelBase
    {
        #region private members
        Entry _selectedEntry;

        TripCount _selectedTripCount;
        #endregion

        #region public properties
        public Entry SelectedEntry
        {
            get => _selectedEntry;
            set => SetField(ref _selectedEntry, value);
        }

        public TripCount SelectedTripCount
        {
            get => _selectedTripCount;
            set => SetField(ref _selectedTripCount, value);
        }

        /// <summary>
        /// The collection is created with a size argument of 10, and the constructor adds nine
        /// items to it.
        /// </summary>
        public FixedSizeObservableCollection<TripCount> TripCounts
        {
            get;
        } = new FixedSizeObservableCollection<TripCount>(10);

        /// <summary>
        /// ValueLabel holds the month name and Label holds the value as text, for example 400 is
        /// labelled "400" with "February".
        /// </summary>
        public Entry[] GenericEntries { get; set; } = new[] {
                new Entry(  200) {ValueLabel = "January",
                    Label = "200", Color = SKColor.Parse("#266489") },
                new Entry(  400) { ValueLabel = "February", Label = "400",
                    Color = SKColor.Parse("#68B9C0") },
                new Entry(- 100) { ValueLabel = "March", Label = "-100",
                    Color = SKColor.Parse("#90D585") }
                                            };
        #endregion

        readonly Random _rand = new Random();

        #region constructor
        public GraphsViewModel()
        {
            AddRandomTripCounts();
        }
        #endregion

        #region private methods
        private void AddRandomTripCounts()
        {
            // The loop runs for i from 1 to 9, which adds nine items. Each Count is between 0 and
            // 999, and Label and Time both take the value of i.
            for (int i = 1; i < 10; i++)
            {
                TripCounts.Add(new TripCount
                {
                    Count = _rand.Next(1000),
                    Label = i.ToString(),
                    Time = i
                });
            }
        }
        #endregion
    }
}
