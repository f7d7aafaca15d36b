/*
 * Calls four value converters' Convert directly with the invariant culture, outside any binding.
 * The colour test changes a static customization setting and restores it in a finally block, so
 * later tests see the saved value.
 */
using System.Globalization;
using Common;
using Common.Customization;
using JaldeVia.Test.Converters;
using WelteRo.Models;
using Xamarin.Forms;
using Xunit;

namespace App.Logic.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void SecondsToDuration_ShowsHoursMinutesSecondsWithoutWrappingAtADay()
        {
            var converter = new SecondsToDurationConverter();

            // FactResolver passes a null target type for the trips tile's total duration.
            Assert.Equal("1:02:05", converter.Convert(3725, null, null, CultureInfo.InvariantCulture));
            // 97200 s is 27 h, shown as 27 rather than wrapping to 3 at a day. A boxed nullable
            // int is accepted too.
            Assert.Equal("27:00:00", converter.Convert((int?)97200, typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("0:00:00", converter.Convert(0, typeof(string), null, CultureInfo.InvariantCulture));
            // A null value gives an empty string, not "0:00:00".
            Assert.Equal("", converter.Convert(null, typeof(string), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void UpperCase_UpperCasesTheParameterAndIgnoresTheBoundValue()
        {
            var converter = new UpperCaseConverter();

            // The output comes only from the parameter; the bound value plays no part.
            Assert.Equal("DATE FROM", converter.Convert(new object(), typeof(string), "Date from", CultureInfo.InvariantCulture));
        }

        [Fact]
        public void FactToColor_UsesTheCustomizationColourElseTheBuiltInOne()
        {
            var converter = new FactToColorConverter();
            // The setting is static and shared, so its value is saved for the finally block to put
            // back.
            string saved = CustomizationSettings.FactsTripsColor;
            try
            {
                // With no customization colour set, the built-in trips colour is used.
                CustomizationSettings.FactsTripsColor = null;
                Assert.Equal(Color.FromHex("22b573"), converter.Convert(Constants.VEHICLE_GROUP_FACT_TRIPS, typeof(Color), null, CultureInfo.InvariantCulture));

                CustomizationSettings.FactsTripsColor = "#112233";
                Assert.Equal(Color.FromHex("#112233"), converter.Convert(Constants.VEHICLE_GROUP_FACT_TRIPS, typeof(Color), null, CultureInfo.InvariantCulture));

                // An id that is not a known fact falls back to grey.
                Assert.Equal(Color.FromHex("#999999"), converter.Convert(System.Guid.NewGuid(), typeof(Color), null, CultureInfo.InvariantCulture));
            }
            finally
            {
                CustomizationSettings.FactsTripsColor = saved;
            }
        }

        [Fact]
        public void LocationToOpacity_DimsAlertsAndEventsWithoutCoordinates()
        {
            var converter = new LocationToOpacityConverter();

            Assert.Equal(1.0, converter.Convert(new Alert { Latitude = 1.5m, Longitude = 2.5m }, typeof(double), null, CultureInfo.InvariantCulture));
            // Missing only the longitude already counts as having no location, so the opacity is
            // halved.
            Assert.Equal(0.5, converter.Convert(new Alert { Latitude = 1.5m }, typeof(double), null, CultureInfo.InvariantCulture));
            Assert.Equal(0.5, converter.Convert(new Event(), typeof(double), null, CultureInfo.InvariantCulture));
        }
    }
}
