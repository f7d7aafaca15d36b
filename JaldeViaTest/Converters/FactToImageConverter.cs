/*
 * Maps a fact id to the file name of its tile icon, checked in order, with the first match
 * winning. It returns null when no fact matches, so the image shows nothing.
 */
using System;
using Common;
using Xamarin.Forms;

namespace JaldeVia.Test.Converters
{
    /// <summary>
    /// Value is a fact id (Guid): the icon file shown on the fact's tile. Unknown facts get
    /// no icon.
    /// </summary>
    public class FactToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything that is not a boxed Guid becomes Guid.Empty.
            Guid fact = value as Guid? ?? Guid.Empty;
            if (fact == Constants.VEHICLE_GROUP_FACT_DRIVING)
            {
                return "car.png";
            }
            if (fact == Constants.VEHICLE_GROUP_FACT_LAST_KNOWN_POSITION)
            {
                return "location.png";
            }
            // Alerts and exceptions share one icon, although FactToColorConverter gives them
            // different colours.
            if (fact == Constants.VEHICLE_GROUP_FACT_ALERTS || fact == Constants.VEHICLE_GROUP_FACT_EXCEPTIONS)
            {
                return "alert248.png";
            }
            if (fact == Constants.VEHICLE_GROUP_FACT_NOTIFICATIONS_UNREAD_ANYTIME)
            {
                return "email.png";
            }
            if (fact == Constants.VEHICLE_GROUP_FACT_PLACE_ENTRY_EXITS || fact == Constants.PLACE_FACT_ENTRY_EXITS)
            {
                return "map448.png";
            }
            // Unlike FactToColorConverter, which gives the place plot fact the same colour as
            // entry/exits, this converter gives it its own map icon.
            if (fact == Constants.PLACE_FACT_PLOT)
            {
                return "map364.png";
            }
            if (fact == Constants.VEHICLE_GROUP_FACT_TRIPS)
            {
                return "map164.png";
            }
            if (fact == Constants.VEHICLE_GROUP_FACT_STATISTICS)
            {
                return "table264.png";
            }
            if (fact == Constants.VEHICLE_FACT_UNIT_CONTROLLER)
            {
                return "key2green32.png";
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter supports one-way bindings only; a two-way binding throws here.
            throw new NotImplementedException();
        }
    }
}
