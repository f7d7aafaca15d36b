/*
 * Shows short or long toast messages through the IMessage service resolved from DependencyService.
 * Any exception while resolving or showing is caught and written to the console, so a failed toast
 * never reaches the caller.
 */
using System;
using JaldeVia.Test.Interfaces;
using Xamarin.Forms;

namespace JaldeVia.Test.Utils
{
    public static class Toast
    {
        public static void LongAlert(string message)
        {
            try
            {
                var msg = DependencyService.Get<IMessage>();
                msg.LongAlert(message);
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed to show alert: {0}", e);
            }
        }
        public static void ShortAlert(string message)
        {
            try
            {
                var msg = DependencyService.Get<IMessage>();
                msg.ShortAlert(message);
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed to show alert: {0}", e);
            }
        }
    }
}
