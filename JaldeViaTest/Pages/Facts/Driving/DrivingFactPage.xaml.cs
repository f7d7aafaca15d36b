/*
 * Tabbed page that builds a DrivingFactPageViewModel from the given properties and binds it. While
 * the page is visible, it keeps the map view model's active tracking on: tracking starts on
 * appearing and stops on disappearing.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JaldeVia.Test.Models;
using JaldeVia.Test.ViewModels;


namespace JaldeVia.Test.Pages.Facts.Driving
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrivingFactPage : TabbedPage
    {
        private DrivingFactPageViewModel viewModel;

        public DrivingFactPage(FactStatisticProperties properties)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            viewModel = new DrivingFactPageViewModel(properties);
            this.BindingContext = viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Null-conditional steps skip the call if the view model or any nested map model is
            // missing.
            viewModel?.DrivingFactMapPageViewModel?.MapViewModel?.StartActiveTracking();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            viewModel?.DrivingFactMapPageViewModel?.MapViewModel?.StopActiveTracking();
        }
    }
}
