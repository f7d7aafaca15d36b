// Stand-in for Xamarin.Forms.Maps.MapSpan and Distance (package Xamarin.Forms.Maps, not served by NuGet here).
using System;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A region around a center. The latitude span is kept between about one metre and 90 degrees,
    /// the longitude span between that and 180 degrees.
    /// </summary>
    public sealed class MapSpan
    {
        private const double EarthRadiusKm = 6371;
        private const double MinimumSpan = 1 / (EarthRadiusKm * 1000 * Math.PI / 180); // one metre of latitude

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, MinimumSpan), 90.0);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, MinimumSpan), 180.0);
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        /// <summary>
        /// Half the smaller of the north-south and east-west extents (the east-west one measured
        /// at the center's latitude).
        /// </summary>
        public Distance Radius
        {
            get
            {
                var kmPerDegree = EarthRadiusKm * Math.PI / 180;
                var northSouthKm = LatitudeDegrees * kmPerDegree;
                var eastWestKm = LongitudeDegrees * kmPerDegree * Math.Cos(Center.Latitude * Math.PI / 180);
                return new Distance(Math.Min(northSouthKm, eastWestKm) / 2 * 1000);
            }
        }
    }

    /// <summary>
    /// A length in metres.
    /// </summary>
    public struct Distance
    {
        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }
    }
}
