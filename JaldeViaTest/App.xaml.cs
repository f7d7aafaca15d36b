/*
 * Sets up and runs the app's lifecycle: the constructor sets the device language, routes date
 * conversion through DateLocalizer, shows a splash page inside a navigation stack, binds to the
 * shared CommonInfoViewModel and listens for connectivity changes. When the connection drops,
 * CheckConnection keeps showing a retry alert until the device is back online. Start loads the
 * theme from settings, and sleep and resume are passed on only to a LoginPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JaldeVia.Test.Logic;
using JaldeVia.Test.Pages;
using JaldeVia.Test.Resources;
using JaldeVia.Test.ViewModels;

using MapControl;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using System.Threading.Tasks;

namespace JaldeVia.Test
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public static float Dpi;

        public static string Yes;
        public static string No;
        public static string DoYouWantToExitTheApplication;
        public static string Confirmation;

        public App()
        {
            // The language is set first, before any page below is built.
            TranslationManager.SetDeviceLanguage();

            // After these assignments, calls through UserDateHandler run the DateLocalizer
            // conversions.
            UserDateHandler.GetUserDate = DateLocalizer.ConvertDateToUserDate;
            UserDateHandler.GetUserDateString = DateLocalizer.ConvertDateToUserDateString;
            InitializeComponent();

            MainPage = new NavigationPage(new SplashPage());

            BindingContext = CommonInfoViewModel.Instance;

            if (CrossConnectivity.IsSupported)
            {
                // Only disconnects trigger the check; reconnect events are ignored.
                CrossConnectivity.Current.ConnectivityChanged += async (sender, args) =>
                {
                    if (args.IsConnected == false)
                    {
                        await CheckConnection();
                    }
                };
            }
        }

        public static async Task CheckConnection()
        {
            // Each pass waits for the Retry tap and then checks again, so the alert keeps coming
            // back while offline; it returns at once if the device is connected or the plugin is
            // unsupported.
            while (CrossConnectivity.IsSupported && CrossConnectivity.Current.IsConnected == false)
            {
                await Current.MainPage.DisplayAlert(
                    AppResources.Alert,
                    AppResources.ErrorMessageNetworkConnectionHasBeenLost,
                    AppResources.Retry
                );
            }
        }

        protected override async void OnStart()
        {
            // Handle when your app starts

            await CommonInfoViewModel.Instance.ThemeManager.InitThemeFromSettings();
        }

        /// <summary>
        /// Forwarded only when a LoginPage is the current page of a NavigationPage; otherwise
        /// nothing happens.
        /// </summary>
        protected override void OnSleep()
        {
            // Handle when your app sleeps

            if (MainPage is NavigationPage && ((NavigationPage)MainPage).CurrentPage is LoginPage)
                ((LoginPage)((NavigationPage)MainPage).CurrentPage).OnSleep();
        }

        protected override void OnResume()
        {
            // Handle when your app resumes

            if (MainPage is NavigationPage && ((NavigationPage)MainPage).CurrentPage is LoginPage)
                ((LoginPage)((NavigationPage)MainPage).CurrentPage).OnResume();
        }
    }
}
