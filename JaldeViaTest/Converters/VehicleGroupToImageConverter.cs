using System;
using WelteRo.Models;
using Xamarin.Forms;

namespace JaldeVia.Test.Converters
{
    /// <summary>
    /// Value is a VehicleGroup: a star for a favourite group, a car for the all-vehicles
    /// group, no icon otherwise (VehicleGroupToVisibilityConverter then hides the icon frame).
    /// </summary>
    public class VehicleGroupToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            VehicleGroup vehicleGroup = value as VehicleGroup;
            if (vehicleGroup?.IsFavourite == true)
            {
                return "star64.png";
            }
            if (vehicleGroup?.IsAll == true)
            {
                return "car.png";
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
