/*
 * Converts a nullable DateTime binding value to the user's date time through the ToUserDateTime
 * extension, and passes null through so an empty date stays empty.
 */
using JaldeVia.Test.Logic;
using System;
using Xamarin.Forms;

namespace JaldeVia.Test.Converters
{
    public class DateToLocalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast accepts null or a boxed DateTime; any other type throws.
            DateTime? date = (DateTime?)value;
            return date == null ? null : date?.ToUserDateTime();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
