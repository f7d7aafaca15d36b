/*
 * Formats any bound value as its text in parentheses followed by a space and a non-breaking space
 * (char 160), so a count of 5 becomes "(5)" plus those two spaces, and null gives "()" plus them.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Converters
{
    public class EntityCountConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return $"({value}) {System.Convert.ToChar(160)}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
