/*
 * A named statistic whose entries are collected in TempEntries and then published, in order, in
 * StatisticEntries. Callers fill TempEntries and call SortEntries, which replaces the published
 * collection and empties the pending list. ClearValues empties only the published side.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JaldeVia.Test.ViewModels;

namespace JaldeVia.Test.Models
{
    public class Statistic : ModelBase
    {
        private Guid id;
        public Guid Id
        {
            get
            {
                return id;
            }

            set
            {
                SetField(ref id, value);
            }
        }

        private string description;
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                SetField(ref description, value);
            }
        }

        private string dbCode;
        public string DbCode
        {
            get
            {
                return dbCode;
            }

            set
            {
                SetField(ref dbCode, value);
            }
        }

        private bool isLoading;
        public bool IsLoading
        {
            get
            {
                return isLoading;
            }

            set
            {
                SetField(ref isLoading, value);
            }
        }

        private ObservableCollection<StatisticEntry> statisticEntries;
        public ObservableCollection<StatisticEntry> StatisticEntries
        {
            get
            {
                return statisticEntries;
            }

            private set
            {
                SetField(ref statisticEntries, value);
            }
        }

        public List<StatisticEntry> TempEntries { get; private set; }

        public CommonInfoViewModel CommonInfo { get; set; }

        public Statistic()
        {
            StatisticEntries = new ObservableCollection<StatisticEntry>();
            TempEntries = new List<StatisticEntry>();
            // Shares the CommonInfoViewModel singleton instead of creating an instance of its own.
            CommonInfo = CommonInfoViewModel.Instance;
        }

        /// <summary>
        /// Empties only the published entries; anything pending in TempEntries stays there.
        /// </summary>
        public void ClearValues()
        {
            StatisticEntries.Clear();
        }

        /// <summary>
        /// OrderBy is stable, so entries with equal OrderNumber keep their insertion order. The
        /// ObservableCollection constructor enumerates the lazy query at once, which is why
        /// TempEntries can be cleared afterwards without emptying the result; clearing first would
        /// publish an empty list.
        /// </summary>
        public void SortEntries()
        {
            var orderedStatisticEntries = TempEntries.OrderBy(e=> e.OrderNumber);
            StatisticEntries = new ObservableCollection<StatisticEntry>(orderedStatisticEntries);
            TempEntries.Clear();
        }

        public void DebugPrintEntries()
        {
            foreach (var item in StatisticEntries)
            {
                Console.WriteLine($"{item.Label}: {item.Value}");
            }
        }

    }
}
