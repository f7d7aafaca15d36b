// Stand-in for the SimpleCharts.Forms package (not served): Entry, one point of a chart, and
// LineMode. X and Y are where the chart last placed the point in its view.
using SkiaSharp;

namespace SimpleCharts
{
    public class Entry
    {
        public Entry(float value) => Value = value;

        public float Value { get; }
        public string Label { get; set; }
        public string ValueLabel { get; set; }
        public SKColor Color { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
    }

    public enum LineMode
    {
        Straight
    }
}
