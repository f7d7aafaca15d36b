using System;
using WelteRo.Models;
using Xamarin.Forms;

namespace JaldeVia.Test.Converters
{
    /// <summary>
    /// Value is a VehicleGroup: the icon frame shows only for the favourite and the
    /// all-vehicles groups, the ones VehicleGroupToImageConverter gives an icon.
    /// </summary>
    public class VehicleGroupToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            VehicleGroup vehicleGroup = value as VehicleGroup;
            return vehicleGroup != null && (vehicleGroup.IsFavourite || vehicleGroup.IsAll);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
