/*
 * Computes the point reached by travelling a distance in meters along a great circle from a start
 * position, at a heading in degrees. Heading 0 moves north and heading 90 moves east. The sphere
 * uses the WGS84 equatorial radius.
 */
using System;
using Xamarin.Forms.Maps;

namespace MapControl.Logic.Maps
{
    public static class GmsSphericalUtil
    {
        public const double EarthRadius = 6378137; // WGS84 major axis, meters

        public static Position ComputeOffset(Position from, double distance, double heading)
        {
            // Dividing by the radius turns meters into an angular distance in radians.
            distance /= EarthRadius;
            heading = heading.ToRadians();
            var fromLatitude = from.Latitude.ToRadians();
            var fromLongitude = from.Longitude.ToRadians();
            var cosDistance = Math.Cos(distance);
            var sinDistance = Math.Sin(distance);
            var sinFromLatitude = Math.Sin(fromLatitude);
            var cosFromLatitude = Math.Cos(fromLatitude);
            // The spherical law of cosines gives the sine of the destination latitude.
            var sinLatitude = cosDistance * sinFromLatitude + sinDistance * cosFromLatitude * Math.Cos(heading);
            var dLongitude = Math.Atan2(sinDistance * cosFromLatitude * Math.Sin(heading),
                                        cosDistance - sinFromLatitude * sinLatitude);

            // The longitude is not wrapped back into ±180. From (0,0), about 111319.5 m at heading
            // 90 gives roughly (0,1).
            return new Position(
                Math.Asin(sinLatitude).ToDegrees(),
                (fromLongitude + dLongitude).ToDegrees());
        }
    }
}
