/*
 * Initialises the Google Maps SDK once per process through static state. Init stores the activity
 * as Context before anything else, then calls MapsInitializer only when Google Play Services
 * reports success. IsInitialized is set only after that call succeeds, so if services are
 * unavailable or the call throws (the exception is written to the console), a later Init tries
 * again.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Maps;
using Android.OS;
using Xamarin.Forms.Maps;

namespace MapControl.Android
{
    public class CustomGoogleMaps
    {
        public static bool IsInitialized { get; set; }
        public static global::Android.Content.Context Context { get; set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            if (IsInitialized)
            {
                return;
            }

            Context = activity;

            if (GooglePlayServicesUtil.IsGooglePlayServicesAvailable(Context) == ConnectionResult.Success)
            {
                try
                {
                    MapsInitializer.Initialize(Context);
                    IsInitialized = true;
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("Google Play Services Not Found");
                    System.Console.WriteLine("Exception: {0}", e);
                }
            }
        }
    }
}
