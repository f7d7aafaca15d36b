using System;
using Common.Customization;
using WelteRo.Models;
using Xamarin.Forms;

namespace JaldeVia.Test.Converters
{
    /// <summary>
    /// Value is a VehicleGroup: favourite groups get gold, every other group the vehicles
    /// (driving) colour, as the vehicles browser item does.
    /// </summary>
    public class VehicleGroupToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            VehicleGroup vehicleGroup = value as VehicleGroup;
            if (vehicleGroup?.IsFavourite == true)
            {
                return Color.FromHex("f7b733");
            }
            return Color.FromHex(string.IsNullOrEmpty(CustomizationSettings.FactsDrivingColor) ? "29abe2" : CustomizationSettings.FactsDrivingColor);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
