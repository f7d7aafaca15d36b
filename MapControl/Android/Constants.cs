namespace MapControl.Android
{
    /// <summary>
    /// Values for the platform renderers (namespace MapControl.Android, which they are in).
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Cluster markers are drawn above the vehicle pins they group.
        /// </summary>
        public static float ZIndexCluster = 11f;

        /// <summary>
        /// Above this zoom level pins are no longer clustered.
        /// </summary>
        public static double ClusteringMaxZoomLevel = 15;

        /// <summary>
        /// Zoom level used when fitting to a single position.
        /// </summary>
        public static float DefaultEntityZoomLevel = 16f;
    }
}
