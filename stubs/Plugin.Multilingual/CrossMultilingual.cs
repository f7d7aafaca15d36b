// Stand-in for the Plugin.Multilingual package (not served): CrossMultilingual.Current and its
// CurrentCultureInfo, the app's chosen culture; setting it also makes it the current thread's
// culture and UI culture.
using System.Globalization;

namespace Plugin.Multilingual
{
    public static class CrossMultilingual
    {
        public static Multilingual Current { get; } = new Multilingual();
    }

    public class Multilingual
    {
        CultureInfo culture;

        public CultureInfo CurrentCultureInfo
        {
            get => culture ?? CultureInfo.CurrentUICulture;
            set
            {
                culture = value;
                CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = value;
            }
        }
    }
}
