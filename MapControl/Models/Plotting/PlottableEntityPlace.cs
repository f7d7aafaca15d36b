/*
 * Turns a Place into map objects according to its geometry kind. CreateMapObjects picks one
 * builder: a single circle with a pin, a filled polygon with a pin, or a corridor built from
 * circles and quadrilaterals plus a pin. Every builder reads the same Place, derives the fill and
 * stroke color through ParseZenmeFenColor and GetCircle's channel order, and appends its results
 * to the inherited MapObjects collections. Bounds come from the Place's stored corner coordinates,
 * and equality is by Place Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using MapControl.Logic.Maps;
using WelteRo.GeometrySupport;
using WelteRo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace MapControl.Models.Plotting
{
    public class PlottableEntityPlace : PlottableEntityBase
    {
        /// <summary>
        /// Entity cast to Place; null when Entity holds another type.
        /// </summary>
        private Place Place => Entity as Place;
        internal PlottableEntityPlace(Place place, ObjectPlotter objectPlotter) : base(place, objectPlotter)
        {
            
        }

        /// <summary>
        /// Returns two corners, top-left then bottom-right, taken from the Place's stored edges;
        /// the list is empty when no entity is set.
        /// </summary>
        public override List<Position> GetEntityBounds()
        {
            var bounds = new List<Position>();
            if (Entity != null)
            {
                bounds.Add(new Position((double)Place.TopLatitude, (double)Place.LeftLongitude));
                bounds.Add(new Position((double)Place.BottomLatitude, (double)Place.RightLongitude));
            }

            return bounds;
        }

        /// <summary>
        /// Places carry no trip timestamp or vehicle, so this always throws NotSupportedException.
        /// </summary>
        public override (DateTime, Guid) GetParametersForTripSelection()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The flags are tested in the order circle, polygon, corridor, so only the first one that
        /// is true is drawn; a Place with no geometry, or with none of the three flags set, adds
        /// nothing.
        /// </summary>
        internal override void CreateMapObjects()
        {
            if (Place?.GeometryPointPair != null)
            {
                if (Place.GeometryPointPair.IsCircle)
                {
                    CreateCircle();
                }
                else if (Place.GeometryPointPair.IsPolygon)
                {
                    CreatePolygon();
                }
                else if (Place.GeometryPointPair.IsCorridor)
                {
                    CreateCorridor();
                }
            }
        }

        /// <summary>
        /// Draws only when the geometry holds exactly one point; any other count adds nothing.
        /// </summary>
        private void CreateCircle()
        {
            if (Place.GeometryPointPair.Points.Count == 1)
            {
                var position = new Position((double) Place.GeometryPointPair.Points[0].Latitude,
                    (double) Place.GeometryPointPair.Points[0].Longitude);
                // A zero Buffer becomes 0.00000001 so the circle keeps a tiny nonzero radius; for
                // example, Buffer 0.5 gives 0.5 * 100000 = 50000, and Buffer 0 gives 0.001.
                var radius = (Place.GeometryPointPair.Buffer == 0
                                 ? 0.00000001
                                 : Place.GeometryPointPair.Buffer) * 100000;
                // Four bytes, of which GetCircle reads indexes 2, 1 and 0 as red, green and blue.
                var argb = ParseZenmeFenColor(Place.Color);
                var circle = GetCircle(position, radius, argb);

                // The pin sits at the circle center and links back to the Place through
                // RelatedObject, with a single callout row holding the description.
                var marker = new CustomPin
                {
                    Position = position,
                    Label = Place.Description,
                    IsCalloutInitialStateVisible = IsCalloutInitialStateVisible,
                    Callout = new Callout(new List<CalloutTextLine>
                    {
                        new CalloutTextLine
                        {
                            Label = Translations.Description, Value = Place.Description
                        }
                    }),
                    RelatedObject = Place
                };

                MapObjects.Circles.Add(circle);
                MapObjects.Pins.Add(marker);
            }
        }

        /// <summary>
        /// Builds a circle whose stroke is opaque and whose fill uses the same RGB at 40% alpha;
        /// byte 2 is red, 1 green, 0 blue, and each is scaled from 0–255 to 0–1, so 255 maps to
        /// 1.0.
        /// </summary>
        private CustomCircle GetCircle(Position position, double radius, byte[] argb)
        {
            return new CustomCircle
            {
                Center = position,
                Radius = radius,
                StrokeColor = new Color(argb[2] / 255.0,
                    argb[1] / 255.0,
                    argb[0] / 255.0),
                Color = new Color(argb[2] / 255.0,
                    argb[1] / 255.0,
                    argb[0] / 255.0,
                    0.4), //alpha: 40% -> light opacity,
                StrokeWidth = Constants.PlaceStrokeWidth
            };
        }

        /// <summary>
        /// A polygon needs at least three vertices; with two or fewer, neither the polygon nor its
        /// pin is added.
        /// </summary>
        private void CreatePolygon()
        {
            var points = Place.GeometryPointPair.Points;
            if (points.Count > 2)
            {
                var argb = ParseZenmeFenColor(Place.Color);
                var polygon = new CustomPolygon
                {
                    StrokeColor = new Color(argb[2] / 255.0,
                        argb[1] / 255.0,
                        argb[0] / 255.0),
                    Color = new Color(argb[2] / 255.0,
                        argb[1] / 255.0,
                        argb[0] / 255.0,
                        0.4), //alpha: 40% -> light opacity,
                    StrokeWidth = Constants.PlaceStrokeWidth,
                    Coordinates = points.Select(p => new Position((double) p.Latitude, (double) p.Longitude))
                        .ToList()
                };

                // The pin uses the Place's stored center, so CenterLatitude and CenterLongitude
                // must have values here, or .Value throws InvalidOperationException.
                var marker = new CustomPin
                {
                    Position = new Position((double) Place.CenterLatitude.Value,
                        (double) Place.CenterLongitude.Value),
                    Label = Place.Description,
                    IsCalloutInitialStateVisible = IsCalloutInitialStateVisible,
                    Callout = new Callout(new List<CalloutTextLine>
                    {
                        new CalloutTextLine
                        {
                            Label = Translations.Description, Value = Place.Description
                        }
                    }),
                    RelatedObject = Place
                };

                MapObjects.Polygons.Add(polygon);
                MapObjects.Pins.Add(marker);
            }
        }

        /// <summary>
        /// Draws a buffered path: one circle at every vertex rounds the joints, and one
        /// quadrilateral per consecutive pair of points forms the straight stretch between them. At
        /// least two points are needed; with fewer, nothing is added.
        /// </summary>
        private void CreateCorridor()
        {
            if (Place.GeometryPointPair.Points.Count > 1)
            {
                var circles = new List<CustomCircle>();
                var polygons = new List<CustomPolygon>();
                var color = ParseZenmeFenColor(Place.Color);
                // The default Position marks "no previous point yet", so the first pass only adds
                // a circle and sets previousPoint.
                Position previousPoint = new Position();

                foreach (var currentPoint in Place.GeometryPointPair.Points)
                {
                    var currentPosition = new Position((double) currentPoint.Latitude, (double) currentPoint.Longitude);
                    // Half-width of the corridor: Buffer 0.5 gives (0.5 * 100) / 2 = 25. The
                    // vertex circles get 25 * 1000 = 25000, which is half of what CreateCircle
                    // uses for the same Buffer.
                    var radius = ((Place.GeometryPointPair.Buffer == 0 ? 0.00000001 : Place.GeometryPointPair.Buffer) *
                                  100) / 2;
                    circles.Add(GetCircle(currentPosition, radius * 1000, color));

                    if (previousPoint != new Position())
                    {
                        // The two side points of the segment start lie at the half-width along the
                        // segment bearing turned 90° left and 90° right.
                        var bearing = GeographyHelper.CalculateBearing(previousPoint, currentPosition);
                        var bearing1 = bearing - 90;
                        var bearing2 = bearing + 90;
                        var linePoint1 = GeographyHelper.CalculateDestinationPositionWithInitialBearing(previousPoint,
                            radius, bearing1);
                        var linePoint2 = GeographyHelper.CalculateDestinationPositionWithInitialBearing(previousPoint,
                            radius, bearing2);

                        // The end side points are measured from the reverse bearing, so bearing -
                        // 90 from the end lands on the same side as bearing + 90 from the start.
                        // This keeps the four corners in ring order: start-left, start-right,
                        // end-right, end-left, so the edges do not cross.
                        var bearingReversed = GeographyHelper.CalculateBearing(currentPosition, previousPoint);
                        bearing1 = bearingReversed - 90;
                        bearing2 = bearingReversed + 90;
                        var linePoint3 = GeographyHelper.CalculateDestinationPositionWithInitialBearing(currentPosition,
                            radius, bearing1);
                        var linePoint4 = GeographyHelper.CalculateDestinationPositionWithInitialBearing(currentPosition,
                            radius, bearing2);

                        // Same color rules as GetCircle: opaque stroke, 40% alpha fill.
                        var polygon = new CustomPolygon
                        {
                            StrokeColor = new Color(color[2] / 255.0,
                                color[1] / 255.0,
                                color[0] / 255.0),
                            Color = new Color(color[2] / 255.0,
                                color[1] / 255.0,
                                color[0] / 255.0,
                                0.4), //alpha: 40% -> light opacity,
                            StrokeWidth = Constants.PlaceStrokeWidth,
                            Coordinates = new List<Position>
                            {
                                linePoint1,
                                linePoint2,
                                linePoint3,
                                linePoint4
                            }
                        };
                        polygons.Add(polygon);
                    }

                    previousPoint = currentPosition;
                }

                // Picks the middle segment for the label; for example, 4 points give 3 polygons,
                // and 3 / 2 = 1 selects the second one.
                var selectedPolygon = polygons[polygons.Count / 2];
                // The label position is the plain average of the segment's four corners, which
                // lies near the middle of that stretch.
                var latitude = (selectedPolygon.Coordinates[0].Latitude +
                                selectedPolygon.Coordinates[1].Latitude +
                                selectedPolygon.Coordinates[2].Latitude +
                                selectedPolygon.Coordinates[3].Latitude) / 4;

                var longitude = (selectedPolygon.Coordinates[0].Longitude +
                                 selectedPolygon.Coordinates[1].Longitude +
                                 selectedPolygon.Coordinates[2].Longitude +
                                 selectedPolygon.Coordinates[3].Longitude) / 4;

                var labelPoint = new Position(latitude, longitude);

                var marker = new CustomPin
                {
                    Position = labelPoint,
                    Label = Place.Description,
                    IsCalloutInitialStateVisible = IsCalloutInitialStateVisible,
                    Callout = new Callout(new List<CalloutTextLine>
                    {
                        new CalloutTextLine
                        {
                            Label = Translations.Description, Value = Place.Description
                        }
                    }),
                    RelatedObject = Place
                };

                // The circles, polygons and pin are added only after the loop, so an exception
                // inside the loop leaves MapObjects unchanged.
                MapObjects.Circles.AddRange(circles);
                MapObjects.Polygons.AddRange(polygons);
                MapObjects.Pins.Add(marker);
            }
        }

        /// <summary>
        /// Subtracts a fixed offset from the stored color, passes the result through
        /// ZeroFillRightShift(0), and truncates it to int with an unchecked cast, keeping the low
        /// 32 bits. BitConverter then returns those four bytes in machine byte order, which on
        /// little-endian systems puts the lowest byte at index 0. A null color becomes 0, giving
        /// four zero bytes.
        /// </summary>
        private static byte[] ParseZenmeFenColor(long? color)
        {
            var shifted = color - 4278190079L;
            return BitConverter.GetBytes(unchecked((int) (shifted.HasValue
                ? shifted.Value.ZeroFillRightShift(0)
                : 0L)));
        }

        /// <summary>
        /// Two entities match when the other object is a Place with the same Id; any other type
        /// gives false.
        /// </summary>
        public override bool EntityEqualsObject(IPlottableEntity otherObject)
        {
            var otherPlace = otherObject as Place;
            return otherPlace != null && otherPlace.Id == Place.Id;
        }
    }
}
