using System;
using Xamarin.Forms.Maps;

namespace MapControl.Logic.Maps
{
    /// <summary>
    /// Great-circle bearing and destination on a spherical Earth.
    /// </summary>
    public static class GeographyHelper
    {
        /// <summary>
        /// Initial bearing from one position to another, in degrees clockwise from north (0 to 360).
        /// </summary>
        public static double CalculateBearing(Position from, Position to)
        {
            var fromLatitude = from.Latitude.ToRadians();
            var toLatitude = to.Latitude.ToRadians();
            var deltaLongitude = (to.Longitude - from.Longitude).ToRadians();
            var y = Math.Sin(deltaLongitude) * Math.Cos(toLatitude);
            var x = Math.Cos(fromLatitude) * Math.Sin(toLatitude) -
                    Math.Sin(fromLatitude) * Math.Cos(toLatitude) * Math.Cos(deltaLongitude);
            return (Math.Atan2(y, x).ToDegrees() + 360) % 360;
        }

        /// <summary>
        /// The position reached from start after the distance in kilometres along the bearing in
        /// degrees.
        /// </summary>
        public static Position CalculateDestinationPositionWithInitialBearing(Position start, double distance, double bearing)
        {
            return GmsSphericalUtil.ComputeOffset(start, distance * 1000, bearing);
        }
    }
}
