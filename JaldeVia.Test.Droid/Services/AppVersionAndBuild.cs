/*
 * Reads the installed package's version name and version code from the Android package manager and
 * returns them as text, for shared code that resolves IAppVersionAndBuild through
 * DependencyService.
 */
using Android.Content.PM;
using JaldeVia.Test.Droid.Services;
using JaldeVia.Test.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(AppVersionAndBuild))]

namespace JaldeVia.Test.Droid.Services
{
    /// <summary>
    /// Version name and version code of the installed package (AndroidManifest.xml).
    /// </summary>
    public class AppVersionAndBuild : IAppVersionAndBuild
    {
        public string GetVersionNumber()
        {
            return GetPackageInfo().VersionName;
        }

        public string GetBuildNumber()
        {
            // VersionCode is an integer, so it is turned into text to fit the shared interface.
            return GetPackageInfo().VersionCode.ToString();
        }

        private static PackageInfo GetPackageInfo()
        {
            var context = Android.App.Application.Context;
            // Flag 0 asks for the basic package info only, which already holds both values.
            return context.PackageManager.GetPackageInfo(context.PackageName, 0);
        }
    }
}
