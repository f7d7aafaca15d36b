/*
 * Maps a browser-item Guid to an image file name for bindings. The places item gets the map image,
 * while the vehicles item and every other Guid get the car image, so an unknown item still shows
 * an icon.
 */
using System;
using Common.Customization;
using Common;
using Xamarin.Forms;

namespace JaldeVia.Test.Converters
{
    public class BrowserItemToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Guid item = (Guid)value;
            if (item == Constants.BROWSER_ITEM_VEHICLES)
            {
                return "car.png";
            }
            if (item == Constants.BROWSER_ITEM_PLACES)
            {
                return "map364.png";
            }
            return "car.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
