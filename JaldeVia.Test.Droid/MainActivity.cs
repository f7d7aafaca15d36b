/*
 * Starts the Android app. OnCreate applies theme customization and the status bar color first,
 * sets the layouts and theme, initializes the platform, map, Forms and list-view libraries and
 * analytics, then hands a new App to Forms. That same App instance is shared with a
 * MainActivityHelper, which later handles back presses. Permission results go to Essentials before
 * the base handler.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Common.Android;
using Common.Customization;
using Xamarin.Forms.Platform.Android;

namespace JaldeVia.Test.Droid
{
    /// <summary>
    /// Because screen size and orientation changes are declared here, rotating the device does not
    /// recreate the activity, so OnCreate and the App construction are not repeated on rotation.
    /// </summary>
    [Activity(Label = "ZenmeFen Fleet", Icon = "@mipmap/icon2", Theme = "@style/splashscreen", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        App _app;
        MainActivityHelper _activityHelper;
        protected override void OnCreate(Bundle bundle)
        {
            //init default customization settings before anything else
            InitCustomizationSettings();

            App.Dpi = Resources.DisplayMetrics.Xdpi;

            // Tab and toolbar layouts, like the theme below, are set before base.OnCreate because
            // the base activity reads them during that call.
            TabLayoutResource = Common.Android.Resource.Layout.Tabbar;
            ToolbarResource = Common.Android.Resource.Layout.Toolbar;

            //renders default app theme
            SetTheme(Resource.Style.MyTheme_NoActionBar);

            base.OnCreate(bundle);

            //[Android Ambiguous Method Exception fix] See here: https://releases.xamarin.com/linker-fix-marshal-methods-mono-android-java-exception/
            Xamarin.Essentials.Platform.Init(this, bundle);

            MapControl.Android.CustomGoogleMaps.Init(this, bundle);

            Xamarin.Forms.Forms.Init(this, bundle);

            DLToolkit.Forms.Controls.FlowListView.Init();

            Microsoft.AppCenter.AppCenter.Start("<appcenter-app-secret>",
                                   typeof(Microsoft.AppCenter.Analytics.Analytics),
                                   typeof(Microsoft.AppCenter.Crashes.Crashes));

            // The helper receives the same App instance that LoadApplication receives, so both
            // work on one shared app.
            _app = new App(); 
            _activityHelper = new MainActivityHelper(this, _app);
            LoadApplication(_app);
        }

        void InitCustomizationSettings()
        {
            // PLEASE READ: Update these settings to modify theme
            CustomizationSettings.OverrideDefaultsWithCustomTheme = true;
            CustomizationSettings.OverrideDefaultMainLogo = true;
            CustomizationSettings.DefaultLanguage = "en-US";
            CustomizationSettings.DefaultPrimaryColor = "#8cc63f";
            CustomizationSettings.DefaultMenuBackgroundColor = "fc494849";
            CustomizationSettings.DefaultBarBackgroundColor = "#0d385a";
            CustomizationSettings.DefaultAppBackgroundColor = null;
            CustomizationSettings.DefaultBackgroundImageAspect = (int)Xamarin.Forms.Aspect.AspectFill; 
            CustomizationSettings.DefaultBackgroundImageOpacity = 1;
            CustomizationSettings.ShowLoginBackgroundLogo = true;

            // The status bar is tinted with the bar background color, so that value must be a
            // string ParseColor accepts, such as "#0d385a".
            UpdateColor(CustomizationSettings.DefaultBarBackgroundColor);
        }

        private void UpdateColor(string hex)
        {
            // On Lollipop and later, clearing translucency and enabling system bar drawing lets
            // the color set below actually show.
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Window.ClearFlags(WindowManagerFlags.TranslucentStatus);
                Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            }

            // ParseColor throws on a string it cannot parse.
            Android.Graphics.Color statusBarColor = Android.Graphics.Color.ParseColor(hex);

            Window.SetStatusBarColor(statusBarColor);
        }

        public override void OnBackPressed()
        {
            // The default back action is passed in as a delegate, so the helper decides whether it
            // runs.
            _activityHelper.HandleOnBackPressed(base.OnBackPressed);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
