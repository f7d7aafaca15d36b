/*
 * Lists exception events for the given statistic properties and, when one is picked, opens its map
 * page or warns that it has no coordinates. The page builds its view model, binds to it and passes
 * itself to InitTileListSwitch. Selections arrive through the view model's OnItemSelected event,
 * which the page subscribes to only while it is visible.
 */
namespace JaldeVia.Test.Pages.Facts.Exceptions
{
    using JaldeVia.Test.Logic;
    using Resources;
    using System;
    using JaldeVia.Test.Models;
    using JaldeVia.Test.ViewModels;
    using Views.Common;
    using DLToolkit.Forms.Controls;
    using WelteRo.Models;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Views.Facts;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExceptionsFactListPage : ContentPage
    {
        private readonly ExceptionsFactListPageViewModel _viewModel;

        public ExceptionsFactListPage(FactStatisticProperties properties)
        {
            InitializeComponent();
            // An empty title keeps the back button on pages pushed from here free of this page's
            // title.
            NavigationPage.SetBackButtonTitle(this, "");

            _viewModel = new ExceptionsFactListPageViewModel(properties);
            BindingContext = _viewModel;

            _viewModel.InitTileListSwitch(this);
        }

        /// <summary>
        /// Items that are not an Event are ignored.
        /// </summary>
        private async void ViewModelOnOnItemSelected(object item)
        {
            if (item is Event exception)
            {
                // Both coordinates are required, so an event with only latitude or only longitude
                // still gets the alert.
                if (!(exception.Latitude.HasValue && exception.Longitude.HasValue))
                {
                    await DisplayAlert("", AppResources.ExceptionHasNoLocationData, AppResources.Ok);
                }
                else
                {
                    await Navigation.PushAsync(new ExceptionsFactMapPage(exception));
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Paired with the removal in OnDisappearing, so the handler runs only while the page
            // is visible and never holds two subscriptions at once.
            _viewModel.OnItemSelected += ViewModelOnOnItemSelected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _viewModel.OnItemSelected -= ViewModelOnOnItemSelected;
        }
    }
}
