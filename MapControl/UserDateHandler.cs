using System;

namespace MapControl
{
    /// <summary>
    /// Converts UTC times to the user's time for callouts. The app sets its own conversions; until
    /// then times are shown as given.
    /// </summary>
    public static class UserDateHandler
    {
        public static Func<DateTime, DateTime> GetUserDate { get; set; } = date => date;

        public static Func<DateTime, string, string> GetUserDateString { get; set; } = (date, format) => GetUserDate(date).ToString(format);
    }
}
