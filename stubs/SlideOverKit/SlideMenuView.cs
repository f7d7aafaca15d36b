// Stand-in for the SlideOverKit package (not served): SlideMenuView, the panel a MenuContainerPage
// slides over its content, with the placement members the app sets and the OnSizeChanging event
// raised when the page's size changes.
using System;
using Xamarin.Forms;

namespace SlideOverKit
{
    public enum MenuOrientation
    {
        TopToBottom
    }

    public class SlideMenuView : ContentView
    {
        /// <summary>Distance of the panel from the page's left edge.</summary>
        public double LeftMargin { get; set; }
        public bool IsFullScreen { get; set; }
        public MenuOrientation MenuOrientations { get; set; }
        /// <summary>Colour laid over the page content while the panel is shown.</summary>
        public Color BackgroundViewColor { get; set; }
        public bool IsShown { get; internal set; }

        /// <summary>Raised with the page's new width and height.</summary>
        public event Action<double, double> OnSizeChanging;

        internal void RaiseSizeChanging(double width, double height) => OnSizeChanging?.Invoke(width, height);
    }
}
