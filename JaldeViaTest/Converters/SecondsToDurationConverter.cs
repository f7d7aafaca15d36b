using System;
using Xamarin.Forms;

namespace JaldeVia.Test.Converters
{
    /// <summary>
    /// Seconds (int or int?) as hours:minutes:seconds, the hours not wrapping at a day, e.g. 3725
    /// gives "1:02:05" and 97200 gives "27:00:00". Null gives an empty text.
    /// </summary>
    public class SecondsToDurationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            TimeSpan duration = TimeSpan.FromSeconds(System.Convert.ToDouble(value));
            return $"{(int)duration.TotalHours}:{duration.Minutes:00}:{duration.Seconds:00}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
