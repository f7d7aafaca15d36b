// Stand-in for Xamarin.Essentials (the served 1.8.1 throws for every device call): Platform, the
// Android start-up calls, and HandOff, through which the device receives what the phone would hand
// to another app: "browser <url>", "open <uri>", "email to=<addresses> subject=<s> body=<b>",
// "dial <number>". A device that sets no HandOff has no such app: the calls throw
// FeatureNotSupportedException. The Android types of the start-up calls are taken as object/Array
// so the shared app needs no Android reference.
using System;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Action<string> HandOff { get; set; }

        /// <summary>Called by the activity when it is created; the stand-in needs nothing from it.</summary>
        public static void Init(object activity, object bundle)
        {
        }

        /// <summary>Answers to permission requests; the stand-in asks for none, so none is pending.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Array grantResults)
        {
        }

        internal static void Send(string request)
        {
            var handOff = HandOff ?? throw new FeatureNotSupportedException($"No app on this device takes: {request}");
            handOff(request);
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message)
        {
        }
    }
}
