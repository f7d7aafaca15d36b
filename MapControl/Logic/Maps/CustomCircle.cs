/*
 * Circle overlay data: center, radius, stroke color and width, extending CustomOverlay.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace MapControl.Logic.Maps
{
    public class CustomCircle : CustomOverlay
    {
        public double Radius { get; set; }

        public Color StrokeColor { get; set; }

        public Position Center { get; set; }

        public float StrokeWidth { get; set; }
    }
}
