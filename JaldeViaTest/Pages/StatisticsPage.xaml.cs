/*
 * Displays fact statistics by handing the supplied properties, with this page's Navigation
 * attached, to a view model that becomes the binding context, and lets the vehicle group tap open
 * a finder page tagged with the statistics-page target constant.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Common;
using JaldeVia.Test.Models;
using JaldeVia.Test.ViewModels;

namespace JaldeVia.Test.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatisticsPage : ContentPage
    {
        StatisticsPageViewModel viewModel;

        public StatisticsPage(FactStatisticProperties properties)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            // Navigation is set before the view model is built, so the properties already carry it
            // when passed in.
            properties.Navigation = Navigation;
            viewModel = new StatisticsPageViewModel(properties);
            BindingContext = viewModel;
        }

        /// <summary>
        /// Falls back to a freshly constructed default properties object.
        /// </summary>
        public StatisticsPage() : this(new FactStatisticProperties()) { }

        async void OnVehicleGroupTapped(object sender, EventArgs e)
            => await Navigation.PushAsync(new Finders.VehicleGroupFinderPage(Constants.FINDER_TARGET_STATISTICS_PAGE));

        void OnPlaceGroupTapped(object sender, EventArgs e) { }
    }
}
