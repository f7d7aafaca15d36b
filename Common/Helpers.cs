/*
 * Static helpers: an extension method that formats a DateTime for OData-style queries, a test for
 * List<T> instances, and an HSL-to-RGB conversion that delegates each channel to
 * GetColorComponent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Common
{
    public static class Helpers
    {
        public static string GetODataDateString(this DateTime date)
        {
            // T and Z are copied literally and the value is not converted, so the caller must pass
            // UTC for the Z suffix to hold.
            return date.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
        }

        public static bool ObjectIsList(object o)
        {
            if (o == null)
                return false;

            // True only for List<T>: its generic definition is List<>, which is assignable from
            // itself, while arrays fail the generic check.
            return o is IList &&
                   o.GetType().IsGenericType &&
                   o.GetType().GetGenericTypeDefinition().IsAssignableFrom(typeof(List<>));
        }

        /// <summary>
        /// Works on a 0..1 scale. Lightness of 0 or less gives black and saturation of 0 or less
        /// gives gray. For example, h=0, s=1, l=0.5 gives temp2=1 and temp1=0, so the result is
        /// r=1, g=0, b=0.
        /// </summary>
        public static (double r, double g, double b) HslToRgb(double h, double s, double l)
        {
            var r = 0.0;
            var g = 0.0;
            var b = 0.0;

            if (l > 0)
            {
                if (s <= 0)
                {
                    r = g = b = l; // grayscale
                }
                else
                {
                    double temp2;
                    if (l < 0.5)
                        temp2 = l * (1.0 + s);
                    else
                        temp2 = (l + s) - (l * s);


                    var temp1 = 2.0 * l - temp2;

                    r = GetColorComponent(temp1, temp2, h + 1.0 / 3.0);
                    g = GetColorComponent(temp1, temp2, h);
                    b = GetColorComponent(temp1, temp2, h - 1.0 / 3.0);
                }
            }

            return (r, g, b);
        }

        private static double GetColorComponent(double temp1, double temp2, double temp3)
        {
            // Wraps the hue offset only once, so this works for inputs within one unit of the 0..1
            // range.
            if (temp3 < 0)
                temp3 += 1.0;
            else if (temp3 > 1)
                temp3 -= 1.0;

            if (temp3 < 1.0 / 6.0)
                return temp1 + (temp2 - temp1) * 6.0 * temp3;
            if (temp3 < 0.5)
                return temp2;
            if (temp3 < 2.0 / 3.0)
                return temp1 + ((temp2 - temp1) * ((2.0 / 3.0) - temp3) * 6.0);

            return temp1;
        }
    }
}
