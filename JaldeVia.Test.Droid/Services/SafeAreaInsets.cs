using Android.Views;
using JaldeVia.Test.Droid.Services;
using JaldeVia.Test.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(SafeAreaInsets))]

namespace JaldeVia.Test.Droid.Services
{
    /// <summary>
    /// On Android only a translucent status bar lies over the page; MainActivity turns that off, so
    /// the insets are then empty.
    /// </summary>
    public class SafeAreaInsets : ISafeAreaInsets
    {
        private const double StatusBarHeightDp = 24;

        public Thickness GetSafeAreaInsets()
        {
            var activity = Xamarin.Forms.Forms.Context as Android.App.Activity;
            bool translucentStatus = activity != null && (activity.Window.Attributes.Flags & WindowManagerFlags.TranslucentStatus) != 0;
            return new Thickness(0, translucentStatus ? StatusBarHeightDp : 0, 0, 0);
        }
    }
}
