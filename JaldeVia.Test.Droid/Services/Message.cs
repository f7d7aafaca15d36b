/*
 * Shows notices as toasts on the application context, so a call needs no activity; the two methods
 * differ only in how long the toast stays.
 */
using Android.Widget;
using JaldeVia.Test.Droid.Services;
using JaldeVia.Test.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(Message))]

namespace JaldeVia.Test.Droid.Services
{
    /// <summary>
    /// Notices as Android toasts.
    /// </summary>
    public class Message : IMessage
    {
        public void LongAlert(string message)
        {
            // The toast is built and shown on each call; it is not kept for later.
            Toast.MakeText(Android.App.Application.Context, message, ToastLength.Long).Show();
        }

        public void ShortAlert(string message)
        {
            Toast.MakeText(Android.App.Application.Context, message, ToastLength.Short).Show();
        }
    }
}
