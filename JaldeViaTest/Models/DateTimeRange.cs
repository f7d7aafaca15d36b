/*
 * Holds a start and an end instant in UTC and exposes local-time views of both through
 * DateTime.ToLocalTime and ToUniversalTime. The local setters store through DateStart and DateEnd,
 * then also raise change for the local property so that bindings on either form update. GetCopy
 * duplicates both DateTime values.
 */
using System;

namespace JaldeVia.Test.Models
{
    public class DateTimeRange : ModelBase
    {
        private DateTime dateStart;
        public DateTime DateStart { get => dateStart; set => SetField(ref dateStart, value); }

        private DateTime dateEnd;
        public DateTime DateEnd { get => dateEnd; set => SetField(ref dateEnd, value); }

        public DateTime DateStartLocalTime { get { return dateStart.ToLocalTime(); } set { DateStart = value.ToUniversalTime(); OnPropertyChanged(nameof(DateStartLocalTime)); } }

        public DateTime DateEndLocalTime { get { return dateEnd.ToLocalTime(); } set { DateEnd = value.ToUniversalTime(); OnPropertyChanged(nameof(DateEndLocalTime)); } }

        public DateTimeRange GetCopy()
        {
            return new DateTimeRange
            {
                DateStart = DateStart,
                DateEnd = DateEnd
            };
        }
    }
}
