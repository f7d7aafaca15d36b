/*
 * Plain data holder for a label, a count, a time and X/Y values, without SetField.
 */
namespace JaldeVia.Test.Models
{
    public class TripCount
    {
        public string Label { get; set; }
        public int Count { get; set; }
        public double Time { get; set; }

        public float X { get; set; }
        public float Y { get; set; }

    }
}
