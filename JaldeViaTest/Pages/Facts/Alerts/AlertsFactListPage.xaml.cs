/*
 * Lists alerts through a view model built from the given statistic properties and, when the view
 * model reports a selected alert, opens that alert's map page or shows a notice if it lacks
 * coordinates. The selection handler is attached only while the page is visible.
 */
using DLToolkit.Forms.Controls;
using WelteRo.Models;
using JaldeVia.Test.Models;
using JaldeVia.Test.Resources;
using JaldeVia.Test.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Facts.Alerts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertsFactListPage : ContentPage
    {
        private readonly AlertsFactListPageViewModel _viewModel;


        public AlertsFactListPage(FactStatisticProperties properties)
        {
            InitializeComponent();
            // An empty title hides the back-button text on pages pushed from this one.
            NavigationPage.SetBackButtonTitle(this, "");

            _viewModel = new AlertsFactListPageViewModel(properties);
            BindingContext = _viewModel;

            _viewModel.InitTileListSwitch(this);
        }

        private async void ViewModelOnOnItemSelected(object item)
        {
            if (item is Alert alert)
            {
                // Both coordinates must be present; missing either one shows the notice instead of
                // the map.
                if (!alert.Latitude.HasValue || !alert.Longitude.HasValue)
                {
                    await DisplayAlert("", AppResources.AlertHasNoLocationData, AppResources.Ok);
                }
                else
                {
                    await Navigation.PushAsync(new AlertsFactMapPage(alert));
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribing here and unsubscribing on disappearing keeps one handler per visible
            // period, so repeated appearances do not stack duplicate handlers.
            _viewModel.OnItemSelected += ViewModelOnOnItemSelected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _viewModel.OnItemSelected -= ViewModelOnOnItemSelected;
        }
    }
}
