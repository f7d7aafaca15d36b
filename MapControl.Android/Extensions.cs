/*
 * Converts between Xamarin.Forms.Maps positions and Google Maps LatLng values, and tests whether a
 * point lies inside a MapSpan.
 */
using Android.Gms.Maps.Model;

namespace MapControl.Android
{
    public static class Extensions
    {
        /// <summary>
        /// The span is a rectangle centred on Center, reaching half its degree spans each way, with
        /// inclusive edges. For example, centre (10, 20) with spans 2 and 4 covers latitudes 9 to
        /// 11 and longitudes 18 to 22.
        /// </summary>
        public static bool Contains(this Xamarin.Forms.Maps.MapSpan mapSpan, LatLng position)
        {
            var center = mapSpan.Center;
            var sw = new LatLng(center.Latitude - mapSpan.LatitudeDegrees / 2, center.Longitude - mapSpan.LongitudeDegrees / 2);
            var ne = new LatLng(center.Latitude + mapSpan.LatitudeDegrees / 2, center.Longitude + mapSpan.LongitudeDegrees / 2);
            return position.Latitude >= sw.Latitude && position.Latitude <= ne.Latitude
                && position.Longitude >= sw.Longitude && position.Longitude <= ne.Longitude;
        }

        public static LatLng ToLatLng(this Xamarin.Forms.Maps.Position self)
        {
            return new LatLng(self.Latitude, self.Longitude);
        }

        public static Xamarin.Forms.Maps.Position ToPosition(this LatLng self)
        {
            return new Xamarin.Forms.Maps.Position(self.Latitude, self.Longitude);
        }
    }
}
