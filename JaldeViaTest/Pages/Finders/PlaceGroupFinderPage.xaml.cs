/*
 * Shows place groups from a shared view model, and pushes a place finder page when one is picked.
 * The page listens for item selection only while it is on screen, and first passes the chosen
 * group to the place finder's shared view model.
 */
using System;
using System.CodeDom.Compiler;
using WelteRo.Models;
using JaldeVia.Test.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Finders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaceGroupFinderPage : ContentPage
    {
        private readonly PlaceGroupFinderPageViewModel _viewModel;

        public PlaceGroupFinderPage()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            // The view model is a shared instance, so its state outlives this page.
            _viewModel = PlaceGroupFinderPageViewModel.Instance;
            BindingContext = _viewModel;
            _viewModel.InitTileListSwitch(this);
        }

        private async void ViewModelOnOnItemSelected(object item)
        {
            // Items that are not a PlaceGroup are ignored.
            if(item is PlaceGroup placeGroup)
            {
                // Set before the push, so the next page's view model already holds the group.
                PlaceFinderPageViewModel.Instance.SelectedPlaceGroup = placeGroup;
                await Navigation.PushAsync(new PlaceFinderPage());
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
            // Without this, the next appearance adds a second handler and one selection pushes
            // twice.
            _viewModel.OnItemSelected -= ViewModelOnOnItemSelected;
        }
    }
}
