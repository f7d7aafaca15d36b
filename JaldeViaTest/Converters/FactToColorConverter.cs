/*
 * Picks the tile colour for a fact id, using the colour set in the customization settings when
 * there is one. Checks run in order and the first match wins.
 */
using System;
using Common.Customization;
using Common;
using Xamarin.Forms;

namespace JaldeVia.Test.Converters
{
    /// <summary>
    /// Value is a fact id (Guid); null counts as unknown. Each fact takes its customization colour; an empty setting
    /// falls back to the built-in colour for that fact. Unknown facts get grey.
    /// </summary>
    public class FactToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A boxed Guid is unboxed; any other type also becomes Guid.Empty, which reaches the
            // grey fallback unless it equals one of the constants.
            Guid fact = value as Guid? ?? Guid.Empty;
            if (fact == Constants.VEHICLE_GROUP_FACT_DRIVING)
            {
                return ColorOrDefault(CustomizationSettings.FactsDrivingColor, "29abe2");
            }
            if (fact == Constants.VEHICLE_GROUP_FACT_LAST_KNOWN_POSITION)
            {
                return ColorOrDefault(CustomizationSettings.FactsLastKnownPositionColor, "0071bc");
            }
            if (fact == Constants.VEHICLE_GROUP_FACT_ALERTS)
            {
                return ColorOrDefault(CustomizationSettings.FactsAlertsColor, "c1272d");
            }
            if (fact == Constants.VEHICLE_GROUP_FACT_EXCEPTIONS)
            {
                return ColorOrDefault(CustomizationSettings.FactsExceptionsColor, "f7931e");
            }
            if (fact == Constants.VEHICLE_GROUP_FACT_NOTIFICATIONS_UNREAD_ANYTIME)
            {
                return ColorOrDefault(CustomizationSettings.FactsUnreadNotificationsColor, "93278f");
            }
            // Three ids share one colour: the group entry/exit fact and both place facts,
            // including plot.
            if (fact == Constants.VEHICLE_GROUP_FACT_PLACE_ENTRY_EXITS || fact == Constants.PLACE_FACT_ENTRY_EXITS || fact == Constants.PLACE_FACT_PLOT)
            {
                return ColorOrDefault(CustomizationSettings.FactsPlaceEntryExitsColor, "8cc63f");
            }
            if (fact == Constants.VEHICLE_GROUP_FACT_TRIPS)
            {
                // For example, an empty FactsTripsColor gives "22b573", while a set value such as
                // "ff0000" is used as it is.
                return ColorOrDefault(CustomizationSettings.FactsTripsColor, "22b573");
            }
            if (fact == Constants.VEHICLE_GROUP_FACT_STATISTICS)
            {
                return ColorOrDefault(CustomizationSettings.FactsStatisticsColor, "662d91");
            }
            if (fact == Constants.VEHICLE_FACT_UNIT_CONTROLLER)
            {
                return ColorOrDefault(CustomizationSettings.FactsUnitControllerColor, "534741");
            }
            return Color.FromHex("#999999");
        }

        /// <summary>
        /// The setting wins only when it is neither null nor empty; any other value goes to
        /// Color.FromHex unchanged.
        /// </summary>
        private static Color ColorOrDefault(string customColor, string defaultColor)
        {
            return Color.FromHex(string.IsNullOrEmpty(customColor) ? defaultColor : customColor);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter supports one-way bindings only; a two-way binding throws here.
            throw new NotImplementedException();
        }
    }
}
