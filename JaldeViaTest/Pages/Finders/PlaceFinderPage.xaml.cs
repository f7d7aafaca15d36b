/*
 * Opens a facts page for a place group or a single place that the user picks. The page binds to
 * the view model from PlaceFinderPageViewModel.Instance. A group tap reads the view model's
 * selected group, while a place arrives through the view model's OnItemSelected event, which the
 * page handles only while shown. Each path sets one field of FactStatisticProperties and pushes
 * VehicleGroupFactsPage.
 */
using System;
using WelteRo.Models;
using JaldeVia.Test.Models;
using JaldeVia.Test.Pages.Facts;
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Finders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaceFinderPage : ContentPage
    {
        private readonly PlaceFinderPageViewModel _viewModel;
        
        public PlaceFinderPage()
        {
            InitializeComponent();

            // An empty title hides the back-button text on pages pushed from here.
            NavigationPage.SetBackButtonTitle(this, "");
            
            _viewModel = PlaceFinderPageViewModel.Instance;
            BindingContext = _viewModel;
            _viewModel.InitTileListSwitch(this);
        }

        async void OnPlaceGroupTapped(object sender, EventArgs e)
        {
            var placeGroup = _viewModel.SelectedPlaceGroup;
            // With no group selected, the tap does nothing.
            if (placeGroup != null)
            {
                var properties = new FactStatisticProperties
                {
                    SelectedPlaceGroup = placeGroup
                };
                await Navigation.PushAsync(new VehicleGroupFactsPage(properties));
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.OnItemSelected += ViewModelOnOnItemSelected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removing the handler on disappearing stops a hidden page from navigating, and stops
            // each reappearance from adding a second handler.
            _viewModel.OnItemSelected -= ViewModelOnOnItemSelected;
        }

        private async void ViewModelOnOnItemSelected(object item)
        {
            // Items that are not a Place are ignored.
            var place = item as Place;
            if (place != null)
            {
                var properties = new FactStatisticProperties
                {
                    SelectedPlace = place
                };
                await Navigation.PushAsync(new VehicleGroupFactsPage(properties));
            }
        }
    }
}
