using System;
using Xamarin.Forms;

namespace JaldeVia.Test.Converters
{
    /// <summary>
    /// Upper-cases the converter parameter, not the bound value: the callers bind without a path
    /// and pass the translated text as the parameter.
    /// </summary>
    public class UpperCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return parameter?.ToString().ToUpper(culture ?? System.Globalization.CultureInfo.CurrentCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
