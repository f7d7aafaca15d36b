// Stand-in for the Microsoft.AppCenter, .Analytics and .Crashes packages (not served): AppCenter.Start
// with the services to run, and Crashes.TrackError. With no reporting service to send to, a
// tracked error is written to standard error once Crashes has been started.
using System;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static Type[] started = new Type[0];

        public static void Start(string appSecret, params Type[] services) => started = started.Union(services).ToArray();

        internal static bool IsStarted(Type service) => started.Contains(service);
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception)
        {
            if (AppCenter.IsStarted(typeof(Crashes)))
                Console.Error.WriteLine($"AppCenter Crashes: {exception}");
        }
    }
}
