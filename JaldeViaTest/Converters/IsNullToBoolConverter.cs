/*
 * Gives true only for null; an empty string or a default value such as 0 or false gives false.
 */
using System;
using Xamarin.Forms;

namespace JaldeVia.Test.Converters
{
    public class IsNullToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a null reference counts, so an empty string is not null here.
            return value == null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
