/*
 * Static helpers that pass a DateTime through the ToUserDateTime extension and return it either
 * unchanged in type or formatted with the given format string.
 */
using System;
using WelteRo;
using WelteRo.ApiAccess;

namespace JaldeVia.Test.Logic
{
    public static class DateLocalizer
    {
        public static DateTime ConvertDateToUserDate(DateTime dateTime)
        {
            return dateTime.ToUserDateTime();
        }

        public static string ConvertDateToUserDateString(DateTime dateTime, string format)
        {
            return dateTime.ToUserDateTime().ToString(format);
        }
    }
}
