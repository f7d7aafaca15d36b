/*
 * Page that arrives bound to a trip map view model and, on its first appearance with one, replaces
 * its binding context with a label view model built from that map model's trip, then awaits that
 * model's data refresh.
 */
using System;
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Facts.Trips
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripsFactLabelPage : ContentPage
    {
        private TripsFactLabelPageViewModel _viewModel;
        private bool _viewModelSet = false;

        public TripsFactLabelPage()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
        }

        /// <summary>
        /// Yields null once the binding context has been swapped for the label view model.
        /// </summary>
        private TripsFactMapPageViewModel ParentViewModel
        {
            get => BindingContext as TripsFactMapPageViewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (ParentViewModel != null)
            {
                // Guards against a second swap and refresh, since the page can appear more than
                // once.
                if (_viewModelSet)
                    return;

                _viewModelSet = true;

                _viewModel = new TripsFactLabelPageViewModel(ParentViewModel.Trip);
                this.BindingContext = _viewModel;

                await _viewModel.RefreshData();
            }
        }
    }
}
