/*
 * Lets the user pick a vehicle or a vehicle group, then opens a facts or statistics page for it,
 * as chosen by the Guid passed in. Vehicle picks arrive through the view model's OnItemSelected
 * event and group taps through a tap handler. Both paths end in OpenProperPage, which sets only
 * one of the two selection properties.
 */
using DLToolkit.Forms.Controls;
using WelteRo.Models;
using JaldeVia.Test.Models;
using JaldeVia.Test.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Finders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleFinderPage : ContentPage
    {
        private readonly VehicleFinderPageViewModel _viewModel;
        /// <summary>
        /// Compared against the two finder target constants to choose the destination page.
        /// </summary>
        private Guid _targetPage;

        public VehicleFinderPage(Guid targetPage)
        {
            InitializeComponent();

            // The empty title applies to the back button on pages pushed from here.
            NavigationPage.SetBackButtonTitle(this, "");

            _targetPage = targetPage;

            _viewModel = VehicleFinderPageViewModel.Instance;
            BindingContext = _viewModel;


            _viewModel.InitTileListSwitch(this);
        }

        private async void ViewModelOnOnItemSelected(Object item)
        {
            // Items that are not a Vehicle are ignored.
            if (item is Vehicle vehicle)
                await OpenProperPage(null, vehicle);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribing here and unsubscribing on disappearing means that repeated appearances
            // don't stack duplicate handlers on the shared view model instance.
            _viewModel.OnItemSelected += ViewModelOnOnItemSelected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _viewModel.OnItemSelected -= ViewModelOnOnItemSelected;
        }

        private async void OnVehicleGroupTapped(object sender, EventArgs e)
        {
            var vehicleGroup = _viewModel.SelectedVehicleGroup;
            // With no group selected, the tap does nothing.
            if (vehicleGroup != null)
                await OpenProperPage(vehicleGroup, null);
        }

        private async Task OpenProperPage(VehicleGroup vehicleGroup, Vehicle vehicle)
        {
            FactStatisticProperties factProps = new FactStatisticProperties()
            {
                SelectedVehicleGroup = vehicleGroup,
                SelectedVehicle = vehicle,
            };

            // If the Guid matches neither constant, no page is pushed.
            if (_targetPage == Common.Constants.FINDER_TARGET_FACTS_PAGE)
            {
                await Navigation.PushAsync(new Facts.VehicleGroupFactsPage(factProps));
            }
            else if (_targetPage == Common.Constants.FINDER_TARGET_STATISTICS_PAGE)
            {
                await Navigation.PushAsync(new StatisticsPage(factProps));
            }
        }
    }
}
