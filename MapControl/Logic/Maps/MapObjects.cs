using System.Collections.Generic;

namespace MapControl.Logic.Maps
{
    /// <summary>
    /// The pins, lines, circles and polygons that one or more entities put on the map.
    /// </summary>
    internal class MapObjects
    {
        public List<CustomPin> Pins { get; } = new List<CustomPin>();
        public List<CustomPolyline> Lines { get; } = new List<CustomPolyline>();
        public List<CustomCircle> Circles { get; } = new List<CustomCircle>();
        public List<CustomPolygon> Polygons { get; } = new List<CustomPolygon>();

        public void AddRangeFromOther(MapObjects other)
        {
            Pins.AddRange(other.Pins);
            Lines.AddRange(other.Lines);
            Circles.AddRange(other.Circles);
            Polygons.AddRange(other.Polygons);
        }
    }
}
