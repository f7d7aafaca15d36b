/*
 * Maps a browser-item Guid to the Color used for it in bindings. The vehicles and places items use
 * their customizable color, or a fixed hex value when that setting is null or empty, and any other
 * Guid gets grey.
 */
using System;
using Common.Customization;
using Common;
using Xamarin.Forms;

namespace JaldeVia.Test.Converters
{
    public class BrowserItemToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or is not a Guid.
            Guid item = (Guid)value;
            if (item == Constants.BROWSER_ITEM_VEHICLES)
            {
                return Color.FromHex(string.IsNullOrEmpty(CustomizationSettings.FactsDrivingColor) ? "29abe2" : CustomizationSettings.FactsDrivingColor);
            }
            if (item == Constants.BROWSER_ITEM_PLACES)
            {
                return Color.FromHex(string.IsNullOrEmpty(CustomizationSettings.FactsPlaceEntryExitsColor) ? "8cc63f" : CustomizationSettings.FactsPlaceEntryExitsColor);
            }
            return Color.FromHex("#999999");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
