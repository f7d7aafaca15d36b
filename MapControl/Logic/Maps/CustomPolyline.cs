/*
 * Holds polyline overlay data: the ordered positions to connect and a line width that defaults to
 * 10.
 */
using System.Collections.Generic;
using Xamarin.Forms.Maps;
using Xamarin.Forms;

namespace MapControl.Logic.Maps
{
    public class CustomPolyline : CustomOverlay
    {
        public List<Position> Positions { get; set; }
        public float LineWidth { get; set; } = 10;
    }
}
