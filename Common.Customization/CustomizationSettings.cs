/*
 * Holds process-wide appearance settings as static, freely settable properties: default language
 * and colors, logo and background-image options, and colors for facts categories and
 * unit-controller states. Nothing here validates values, so the last assignment is what every
 * reader in the process sees.
 */
namespace Common.Customization
{
    public static class CustomizationSettings
    {
        /// <summary>
        /// Strings start as null until some code assigns them.
        /// </summary>
        public static string DefaultLanguage { get; set; }
        public static string DefaultPrimaryColor { get; set; }
        public static string DefaultAppBackgroundColor { get; set; }
        public static string DefaultBarBackgroundColor { get; set; }
        public static string DefaultMenuBackgroundColor { get; set; }
        public static bool OverrideDefaultsWithCustomTheme { get; set; }

        public static bool OverrideDefaultMainLogo { get; set; }
        /// <summary>
        /// Plain int with no range check; it reads 0 until assigned.
        /// </summary>
        public static int DefaultBackgroundImageAspect { get; set; }
        /// <summary>
        /// The only initialized property, so it reads true until set, while the other flags start
        /// false.
        /// </summary>
        public static bool IsMenuBottomLogoVisible { get; set; } = true;
        public static bool ShowLoginBackgroundLogo { get; set; }

        public static string FactsDrivingColor { get; set; }
        public static string FactsLastKnownPositionColor { get; set; }
        public static string FactsAlertsColor { get; set; }
        public static string FactsExceptionsColor { get; set; }
        public static string FactsUnreadNotificationsColor { get; set; }
        public static string FactsPlaceEntryExitsColor { get; set; }
        public static string FactsTripsColor { get; set; }
        public static string FactsStatisticsColor { get; set; }
        public static string FactsUnitControllerColor { get; set; }

        public static string UnitControllerOnStateColor { get; set; }
        public static string UnitControllerOffStateColor { get; set; }
        public static string UnitControllerEnableColor { get; set; }
        public static string UnitControllerDisableColor { get; set; }

        /// <summary>
        /// Starts at 0.0 and no range is enforced.
        /// </summary>
        public static double DefaultBackgroundImageOpacity { get; set; }
    }
}
