/*
 * Describes a geographic rectangle given by its four edges. It keeps the exact width and height
 * for building a Xamarin MapSpan, and edges widened by 10% on every side for the Contains test. A
 * right edge west of the left edge is treated as a span that crosses ±180 longitude.
 */
using Xamarin.Forms.Maps;

namespace MapControl.Logic.Maps
{
    public class CustomMapSpan
    {
        public Position Center { get; set; }
        public double LatitudeDegrees { get; set; }
        public double LongitudeDegrees { get; set; }

        public readonly double TopLatitude;
        public readonly double RightLongitude;
        public readonly double BottomLatitude;
        public readonly double LeftLongitude;

        public CustomMapSpan(Position center, double topLatitude, double rightLongitude, double bottomLatitude, double leftLongitude)
        {
            this.LatitudeDegrees = topLatitude - bottomLatitude;
            // When the span crosses ±180 the width wraps: with right -170 and left 170, the width
            // is 360 - 170 - 170 = 20.
            this.LongitudeDegrees = rightLongitude > leftLongitude
                ? rightLongitude - leftLongitude
                : 360 + rightLongitude - leftLongitude;

            // The padding is 10% of the size on each side: a 50-degree height moves the top up by
            // 5 and the bottom down by 5.
            this.TopLatitude = topLatitude + LatitudeDegrees * 0.1;
            this.BottomLatitude = bottomLatitude - LatitudeDegrees * 0.1;
            this.RightLongitude = rightLongitude + LongitudeDegrees * 0.1;
            this.LeftLongitude = leftLongitude - LongitudeDegrees * 0.1;

            Center = center;
        }

        public bool Contains(Position position)
        {
            var latitude = position.Latitude;
            var longitude = position.Longitude;
            bool isLongitudeInside;
            // The wrap check uses the padded edges. Left is greater than right only when the span
            // crosses ±180, so a longitude is inside if it lies past either edge.
            if (RightLongitude < LeftLongitude)
            {
                isLongitudeInside = longitude >= LeftLongitude || longitude <= RightLongitude;
            }
            else
            {
                isLongitudeInside = longitude >= LeftLongitude && longitude <= RightLongitude;
            }
            return latitude >= BottomLatitude && latitude <= TopLatitude && isLongitudeInside;
        }

        public MapSpan GetMapRegion()
        {
            // The MapSpan uses the unpadded size and the stored Center, which the constructor does
            // not derive from the edges.
            return new MapSpan(Center, LatitudeDegrees, LongitudeDegrees);
        }
    }
}
