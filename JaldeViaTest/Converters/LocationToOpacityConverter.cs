using System;
using WelteRo.Models;
using Xamarin.Forms;

namespace JaldeVia.Test.Converters
{
    /// <summary>
    /// Whole Alert or Event: dimmed when it has no coordinates, as tapping it then shows a message
    /// instead of the map.
    /// </summary>
    public class LocationToOpacityConverter : IValueConverter
    {
        private const double WithLocationOpacity = 1.0;
        private const double WithoutLocationOpacity = 0.5;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Alert alert)
            {
                return alert.Latitude.HasValue && alert.Longitude.HasValue ? WithLocationOpacity : WithoutLocationOpacity;
            }
            if (value is Event evt)
            {
                return evt.Latitude.HasValue && evt.Longitude.HasValue ? WithLocationOpacity : WithoutLocationOpacity;
            }
            return WithLocationOpacity;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
