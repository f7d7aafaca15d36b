using Common;
using JaldeVia.Test.Logic.Facts;
using JaldeVia.Test.Models;
using JaldeVia.Test.Pages.Finders;
using JaldeVia.Test.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Facts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleGroupFactsPage : ContentPage
    {
        readonly VehicleGroupFactsPageViewModel _viewModel;

        public VehicleGroupFactsPage(FactStatisticProperties properties)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
            // The view model navigates through the properties, so they must carry this page's
            // Navigation before the view model is built.
            properties.Navigation = this.Navigation;
            this._viewModel = new VehicleGroupFactsPageViewModel(properties);
            BindingContext = _viewModel;
        }

        public VehicleGroupFactsPage() : this(new FactStatisticProperties()) { }

        private async void ViewModelOnOnItemSelected(object item)
        {
            // A selected item that is not a VehicleFact leaves fact null.
            VehicleFact fact = item as VehicleFact;

            // Work on a copy so refreshing the range and setting CurrentFact for the detail page
            // leave this page's own properties unchanged.
            var temp = _viewModel.Properties.GetCopy();
            temp.DateTimeMode.RefreshRange();
            temp.CurrentFact = fact;

            await FactManager.NavigateToFactPage(temp, Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribe while visible and unsubscribe on disappearing, so a page hidden under the
            // detail page does not react to selections and each appearance adds exactly one
            // handler.
            _viewModel.OnItemSelected += ViewModelOnOnItemSelected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _viewModel.OnItemSelected -= ViewModelOnOnItemSelected;
        }

        private async void OnVehicleGroupTapped(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new VehicleGroupFinderPage(Constants.FINDER_TARGET_FACTS_PAGE));
        }

        private async void OnPlaceGroupTapped(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new PlaceGroupFinderPage());
        }
    }
}
