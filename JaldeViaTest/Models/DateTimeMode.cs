/*
 * Represents one selectable reporting time window and keeps its DateTimeRange in step with the
 * chosen mode. Assigning Id sets the IsCustom, IsActual and IsHistorical flags and then recomputes
 * the range, so the Id setter is the main entry point; RefreshRange and ResetRange run the same
 * computation again later. Rolling modes end at the current time, and calendar modes start at a
 * day, week or month boundary. The custom mode's range is only reset when a reset is requested.
 * GetCopy yields a separate mode whose range can be edited without touching the source.
 */
using Common;
using JaldeVia.Test.Logic;
using System;

namespace JaldeVia.Test.Models
{
    public class DateTimeMode : ModelBase
    {
        private Guid _id;
        public Guid Id
        {
            get => _id;
            set
            {
                SetField(ref _id, value);
                IsCustom = value == Constants.DATE_TIME_MODE_CUSTOM;

                // IsActual covers the eight modes whose range ends at the present moment. Every
                // other Id is treated as historical, including custom, yesterday, previous week,
                // previous month and any unrecognised Guid.
                IsActual = value == Constants.DATE_TIME_MODE_LAST_14_DAYS ||
                    value == Constants.DATE_TIME_MODE_LAST_24H ||
                    value == Constants.DATE_TIME_MODE_LAST_48H ||
                    value == Constants.DATE_TIME_MODE_LAST_72H ||
                    value == Constants.DATE_TIME_MODE_LAST_7_DAYS ||
                    value == Constants.DATE_TIME_MODE_LAST_MONTH ||
                    value == Constants.DATE_TIME_MODE_THIS_WEEK ||
                    value == Constants.DATE_TIME_MODE_THIS_MONTH;

                IsHistorical = !IsActual;

                // The flags are set before UpdateRange so that its custom check sees the new Id.
                // Assigning the same Id again still recomputes the range.
                UpdateRange();
            }
        }

        private string _description;
        public string Description { get => _description; set => SetField(ref _description, value); }

        private int _orderNumber;
        public int OrderNumber { get => _orderNumber; set => SetField(ref _orderNumber, value); }

        private bool _isCustom;
        public bool IsCustom { get => _isCustom; private set => SetField(ref _isCustom, value); }

        private bool _isHistorical;
        public bool IsHistorical { get => _isHistorical; private set => SetField(ref _isHistorical, value); }

        private bool _isActual;
        public bool IsActual { get => _isActual; private set => SetField(ref _isActual, value); }

        private DateTimeRange _dateTimeRange;
        public DateTimeRange DateTimeRange { get => _dateTimeRange; set => SetField(ref _dateTimeRange, value); }

        public DateTimeMode()
        {
            // A range object exists from construction, so UpdateRange always has something to
            // write into.
            DateTimeRange = new DateTimeRange();
        }

        public void RefreshRange()
        {
            // Passes refreshOnly as true, so a custom range chosen by the user is kept while
            // preset windows move forward to the current time.
            UpdateRange(true);
        }

        /// <summary>
        /// Reset range to current range
        /// </summary>
        public void ResetRange()
        {
            UpdateRange(false);
        }

        /// <summary>
        /// Updates range depending of individual range setup
        /// </summary>
        private void UpdateRange(bool refreshOnly = false)
        {
            // currentTime is the user-clock value that calendar boundaries are taken from.
            // currentTimeUtc is that value converted back, and rolling ranges end at it.
            DateTime currentTime = DateTime.UtcNow.ToUserDateTime();
            DateTime currentTimeUtc = currentTime.ToUniversalDateTime();

            // Each branch compares Id with a different constant. For an Id matching none of them,
            // these preset branches leave the range as it was.
            if (Id == Constants.DATE_TIME_MODE_LAST_24H)
            {
                DateTimeRange.DateEnd = currentTimeUtc;
                DateTimeRange.DateStart = DateTimeRange.DateEnd.AddHours(-24);
            }

            if (Id == Constants.DATE_TIME_MODE_LAST_48H)
            {
                DateTimeRange.DateEnd = currentTimeUtc;
                DateTimeRange.DateStart = DateTimeRange.DateEnd.AddHours(-48);
            }

            if (Id == Constants.DATE_TIME_MODE_LAST_72H)
            {
                DateTimeRange.DateEnd = currentTimeUtc;
                DateTimeRange.DateStart = DateTimeRange.DateEnd.AddHours(-72);
            }

            if (Id == Constants.DATE_TIME_MODE_LAST_7_DAYS)
            {
                DateTimeRange.DateEnd = currentTimeUtc;
                DateTimeRange.DateStart = DateTimeRange.DateEnd.AddDays(-7);
            }

            if (Id == Constants.DATE_TIME_MODE_LAST_14_DAYS)
            {
                DateTimeRange.DateEnd = currentTimeUtc;
                DateTimeRange.DateStart = DateTimeRange.DateEnd.AddDays(-14);
            }

            if (Id == Constants.DATE_TIME_MODE_LAST_MONTH)
            {
                DateTimeRange.DateEnd = currentTimeUtc;
                // AddMonths clamps to the shorter month, so an end on March 31 gives a start on
                // February 28 or 29.
                DateTimeRange.DateStart = DateTimeRange.DateEnd.AddMonths(-1);
            }

            if (Id == Constants.DATE_TIME_MODE_THIS_WEEK)
            {
                DateTimeRange.DateStart = currentTime.StartOfWeek().ToUniversalDateTime();
                DateTimeRange.DateEnd = currentTimeUtc;
            }

            if (Id == Constants.DATE_TIME_MODE_THIS_MONTH)
            {
                DateTimeRange.DateStart = currentTime.StartOfMonth().ToUniversalDateTime();
                DateTimeRange.DateEnd = currentTimeUtc;
            }

            if (Id == Constants.DATE_TIME_MODE_YESTERDAY)
            {
                // The start is the beginning of the previous day on the user clock, converted to
                // UTC, and the end is one day later less one second. For example, at Wednesday
                // 10:00 the range covers Tuesday 00:00:00 to 23:59:59.
                DateTimeRange.DateStart = currentTime.AddDays(-1).StartOfDay().ToUniversalDateTime();
                DateTimeRange.DateEnd = DateTimeRange.DateStart.AddDays(1).AddSeconds(-1);
            }

            if (Id == Constants.DATE_TIME_MODE_PREVIOUS_WEEK)
            {
                // Going back seven days lands inside the previous week, whose start is taken. The
                // end is seven days later less one second, just before the current week begins.
                DateTimeRange.DateStart = currentTime.AddDays(-7).StartOfWeek().ToUniversalDateTime();
                DateTimeRange.DateEnd = DateTimeRange.DateStart.AddDays(7).AddSeconds(-1);
            }

            if (Id == Constants.DATE_TIME_MODE_PREVIOUS_MONTH)
            {
                // For example, on March 15 the start is February 1, and the end is the last second
                // of February, because AddMonths(1) returns March 1.
                DateTimeRange.DateStart = currentTime.Date.AddMonths(-1).StartOfMonth().ToUniversalDateTime();
                DateTimeRange.DateEnd = DateTimeRange.DateStart.AddMonths(1).AddSeconds(-1);
            }

            // Only the Id setter and ResetRange reach this branch. RefreshRange passes refreshOnly
            // as true, which skips it.
            if (IsCustom == true && refreshOnly == false)
            {
                DateTimeRange.DateEnd = currentTimeUtc;
                // The custom default runs from seven days before now, snapped to the start of that
                // day, up to now.
                DateTimeRange.DateStart = DateTimeRange.DateEnd.AddDays(-7).StartOfDay();
            }

            // Every update writes the mode and the range to the console.
            DebugPrintIdAndRange();
        }

        private void DebugPrintIdAndRange()
        {
            System.Console.WriteLine($"Selected time mode: {Id}, range: {DateTimeRange.DateStart.ToString(Constants.DateTimeFormat)} -> {DateTimeRange.DateEnd.ToString(Constants.DateTimeFormat)}");
        }

        public string GetDateRangeString()
        {
            // Formats both ends through the range's local-time properties rather than the stored
            // UTC values.
            return $"{DateTimeRange.DateStartLocalTime.ToString(Constants.DateFormat)} - {DateTimeRange.DateEndLocalTime.ToString(Constants.DateFormat)}";
        }

        public void SetStartAndEndOfDayLocalTime()
        {
            // Widens the range to whole local days. For example, a start of 14:30 becomes 00:00,
            // and an end of 09:00 moves to the end of that day.
            DateTimeRange.DateStartLocalTime = DateTimeRange.DateStartLocalTime.StartOfDay();
            DateTimeRange.DateEndLocalTime = DateTimeRange.DateEndLocalTime.EndOfDay();
        }

        public DateTimeMode GetCopy()
        {
            // Id is assigned before DateTimeRange, so the range computed by the Id setter is then
            // replaced by a copy of this range. This keeps a custom or refreshed range instead of
            // a freshly computed one.
            return new DateTimeMode()
            {
                Id = Id,
                DateTimeRange = DateTimeRange.GetCopy(),
                Description = Description,
                OrderNumber = OrderNumber
            };
        }
    }
}
