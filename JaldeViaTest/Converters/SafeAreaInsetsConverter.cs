using System;
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;

namespace JaldeVia.Test.Converters
{
    /// <summary>
    /// Any view model: the device's safe-area insets that MapView stores in CommonInfoViewModel.
    /// </summary>
    public class SafeAreaInsetsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (value as ViewModelBase)?.CommonInfo?.SafeAreaInsets ?? CommonInfoViewModel.Instance.SafeAreaInsets;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
