/*
 * Gives true only for a string with at least one character; null, an empty string and values of
 * any other type give false.
 */
using System;
using Xamarin.Forms;

namespace JaldeVia.Test.Converters
{
    /// <summary>
    /// Declared in App.xaml under the key StringNotNullOrEmpty.
    /// </summary>
    public class IsNotNullOrEmptyToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The "as" cast turns a non-string value, such as a number, into null, so it counts as
            // empty.
            return !string.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
