/*
 * Shows the favorites list bound to the shared FavoritesPageViewModel instance and, while the page
 * is visible, opens the fact page for a selected Favorite using the default vehicle group. The
 * handler is attached on appearing and detached on disappearing, so only the visible page reacts.
 */
using DLToolkit.Forms.Controls;
using JaldeVia.Test.Logic.Facts;
using JaldeVia.Test.Models;
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritesPage : ContentPage
    {
        private readonly FavoritesPageViewModel _viewModel;

        public FavoritesPage()
        {
            InitializeComponent();
            // Pages pushed from here show a back button with no title text.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            _viewModel = FavoritesPageViewModel.Instance;
            BindingContext = _viewModel;
        }

        private async void ViewModelOnOnItemSelected(object item)
        {
            // Items that are not Favorite objects, or null, are ignored.
            var favorite = item as Favorite;
            if (favorite != null)
                await FactManager.NavigateToFactPage(
                    new FactStatisticProperties
                    {
                        CurrentFact = favorite.Fact,
                        SelectedVehicleGroup = CommonInfoViewModel.Instance.DefaultVehiclesVehicleGroup,
                    },
                    Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.OnItemSelected += ViewModelOnOnItemSelected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Without this, the shared view model would keep this page alive and each reappearance
            // would add a duplicate handler.
            _viewModel.OnItemSelected -= ViewModelOnOnItemSelected;
        }
    }
}
