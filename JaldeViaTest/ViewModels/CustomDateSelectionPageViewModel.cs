/*
 * Holds the date range being edited on the custom date page, along with the bounds the pickers may
 * use. The allowed window runs from the start of the day six months before now up to the end of
 * the current UTC day.
 */
using JaldeVia.Test.Logic;
using JaldeVia.Test.Models;
using System;

namespace JaldeVia.Test.ViewModels
{
    public class CustomDateSelectionPageViewModel : ViewModelBase
    {
        private DateTimeRange dateTimeRange;
        private DateTime maxDate;
        private DateTime minDate;

        public DateTimeRange DateTimeRange
        {
            get { return dateTimeRange; }
            set { SetField(ref dateTimeRange, value); }
        }

        public DateTime MaxDate
        {
            get { return maxDate; }
            private set { SetField(ref maxDate, value); }
        }

        public DateTime MinDate
        {
            get { return minDate; }
            private set { SetField(ref minDate, value); }
        }

        public CustomDateSelectionPageViewModel(DateTimeRange dateTimeRange)
        {
            DateTimeRange = dateTimeRange;

            // Today, counted in UTC, is the latest date that can be selected.
            MaxDate = DateTime.UtcNow.EndOfDay();
            // Derived from MaxDate, so MaxDate has to be assigned first.
            MinDate = MaxDate.AddMonths(-6).StartOfDay();
        }
    }
}
