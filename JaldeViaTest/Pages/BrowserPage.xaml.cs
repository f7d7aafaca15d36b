/*
 * A Xamarin.Forms page that turns item selections from the shared BrowserPageViewModel instance
 * into navigation. While the page is visible it listens to the view model's OnItemSelected event.
 * It pushes a vehicle-group finder for the vehicles item and a place-group finder for the places
 * item, ignoring anything else.
 */
using System;
using JaldeVia.Test.Models;
using JaldeVia.Test.Pages.Finders;
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Common;

namespace JaldeVia.Test.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrowserPage
    {
        #region Fields

        private BrowserPageViewModel viewModel;

        #endregion

        public BrowserPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // The view model comes from a static Instance, so its event can outlive this page.
            // That is why handlers are attached and detached around visibility, not here.
            viewModel = BrowserPageViewModel.Instance;
            BindingContext = viewModel;
        }

        private async void ViewModelOnOnItemSelected(object item)
        {
            if (item is BrowserItem browserItem)
            {
                if (browserItem.Id == Constants.BROWSER_ITEM_VEHICLES)
                {
                    await Navigation.PushAsync(new VehicleGroupFinderPage(Common.Constants.FINDER_TARGET_FACTS_PAGE));
                }
                else if (browserItem.Id == Constants.BROWSER_ITEM_PLACES)
                {
                    await Navigation.PushAsync(new PlaceGroupFinderPage());
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This pairs with the removal in OnDisappearing, so only a visible page navigates and
            // repeated appearances never stack duplicate handlers.
            viewModel.OnItemSelected += ViewModelOnOnItemSelected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            viewModel.OnItemSelected -= ViewModelOnOnItemSelected;
        }
    }
}
