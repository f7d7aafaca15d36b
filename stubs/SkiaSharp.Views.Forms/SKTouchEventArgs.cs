// Stand-in for the SkiaSharp.Views.Forms package (not served; SkiaSharp itself is): SKTouchEventArgs,
// the touch a drawn view reports, with the point touched in the view's own coordinates.
using System;

namespace SkiaSharp.Views.Forms
{
    public class SKTouchEventArgs : EventArgs
    {
        public SKTouchEventArgs(SKPoint location) => Location = location;

        public SKPoint Location { get; }
    }
}
