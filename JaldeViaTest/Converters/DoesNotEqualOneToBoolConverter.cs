/*
 * Gives true for any integer binding value other than 1, so 0 or 2 give true and 1 gives false; a
 * null or non-int value makes the cast throw.
 */
using System;
using Xamarin.Forms;

namespace JaldeVia.Test.Converters
{
    public class DoesNotEqualOneToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (int)value != 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
