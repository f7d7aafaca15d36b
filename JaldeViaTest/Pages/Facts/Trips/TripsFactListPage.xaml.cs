/*
 * Shows a list of trip facts built from the given statistic properties, with the view model as
 * binding context, and opens a trip detail page when an item is selected while the page is
 * visible.
 */
using System;
using DLToolkit.Forms.Controls;
using WelteRo.Models;
using JaldeVia.Test.Models;
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Facts.Trips
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripsFactListPage : ContentPage
    {
        private readonly TripsFactListPageViewModel _viewModel;

        public TripsFactListPage(FactStatisticProperties properties)
        {
            InitializeComponent();
            // An empty title hides the back button text on pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, "");
            _viewModel = new TripsFactListPageViewModel(properties);
            BindingContext = _viewModel;
            _viewModel.InitTileListSwitch(this);
        }

        private async void ViewModelOnOnItemSelected(object item)
        {
            // Selections that are not a Trip are ignored.
            if (item is Trip trip)
            {
                await Navigation.PushAsync(new TripsFactPage(trip));
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribing here and unsubscribing on disappearing keeps exactly one handler
            // attached across repeated appearances.
            _viewModel.OnItemSelected += ViewModelOnOnItemSelected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _viewModel.OnItemSelected -= ViewModelOnOnItemSelected;
        }
    }
}
