namespace MapControl
{
    /// <summary>
    /// Texts and reading direction for callouts, set by the app whenever its language changes.
    /// </summary>
    public static class Translations
    {
        public static bool RightToLeft { get; set; }
        public static string DistanceAbbreviation { get; set; }
        public static string SpeedAbbreviation { get; set; }
        public static string Description { get; set; }
        public static string Vehicle { get; set; }
        public static string LastEvent { get; set; }
        public static string Event { get; set; }
        public static string Registration { get; set; }
        public static string Time { get; set; }
        public static string Speed { get; set; }
        public static string Location { get; set; }
    }
}
