namespace MapControl.Models
{
    /// <summary>
    /// Plotting values. Kept out of the namespaces the app imports next to Common, so its
    /// Constants stays unambiguous there.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Vehicle pins are drawn above event, alert and place pins (z-index 0).
        /// </summary>
        public static float ZIndexLastKnownPosition = 10f;

        /// <summary>
        /// Outline width of place polygons, the same as the renderer's circle outline.
        /// </summary>
        public static float PlaceStrokeWidth = 5f;
    }
}
