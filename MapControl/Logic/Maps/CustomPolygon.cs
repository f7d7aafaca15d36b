/*
 * Holds polygon overlay data: the outline color, the outline width and the vertex list, which is
 * null until assigned.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using System.Collections.Generic;

namespace MapControl.Logic.Maps
{
    public class CustomPolygon : CustomOverlay
    {
        public Color StrokeColor { get; set; }
        public float StrokeWidth { get; set; }
        public List<Position> Coordinates { get; set; }
    }
}
