/*
 * Shows one notification's details and lets the user open related facts or statistics. The
 * constructor wraps the notification in a view model that serves as the binding context. Each
 * button handler reads the vehicle or place id from that view model, builds a
 * FactStatisticProperties filter from it, and pushes the matching page. A handler does nothing
 * when its id is null.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelteRo.Models;
using JaldeVia.Test.ViewModels;
using JaldeVia.Test.Models;

namespace JaldeVia.Test.Pages.Facts.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsFactDetailPage : ContentPage
    {
        private NotificationsFactDetailPageViewModel viewModel;

        public NotificationsFactDetailPage(Notification notification)
        {
            InitializeComponent();
            // An empty title here leaves the back button on pushed pages without text.
            NavigationPage.SetBackButtonTitle(this, "");
            this.viewModel = new NotificationsFactDetailPageViewModel(notification);
            BindingContext = this.viewModel;
        }
      
        private async void OnShowVehicleFactsButtonClicked(object sender, EventArgs e)
        {
            if (!viewModel.Notification.Vehicle_Id.HasValue)
                return;

            var properties = new FactStatisticProperties();
            // Awaited before the push so the page receives properties with the vehicle already
            // set.
            await properties.SetVehicleById(viewModel.Notification.Vehicle_Id.Value);

            await Navigation.PushAsync(new VehicleGroupFactsPage(properties));
        }

        private async void OnShowVehicleStatsButtonClicked(object sender, EventArgs e)
        {
            if (!viewModel.Notification.Vehicle_Id.HasValue)
                return;

            var properties = new FactStatisticProperties();
            await properties.SetVehicleById(viewModel.Notification.Vehicle_Id.Value);

            // The push happens only when the page has a navigation context.
            if (Navigation != null)
            {
               await Navigation.PushAsync(new StatisticsPage(properties));
            }
        }

        private async void OnShowPlaceFactsButtonClicked(object sender, EventArgs e)
        {
            if (!viewModel.Notification.Place_Id.HasValue)
                return;

            var properties = new FactStatisticProperties();
            await properties.SetPlaceById(viewModel.Notification.Place_Id.Value);

            // Place filters open the same facts page used for vehicles.
            await Navigation.PushAsync(new VehicleGroupFactsPage(properties));
        }
    }
}
