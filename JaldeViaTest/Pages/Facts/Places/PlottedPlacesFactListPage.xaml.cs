/*
 * Shows a Xamarin.Forms list of plotted places, taking a parent view model as its binding context
 * and replacing it with the parent's list view model, once. While visible, it listens to the list
 * view model's item-selected event. Selecting a Place tells the parent's map view model to focus
 * on it and moves the containing tabbed page to its first tab.
 */
using DLToolkit.Forms.Controls;
using WelteRo.Models;
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Facts.Places
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlottedPlacesFactListPage : ContentPage
    {
        private PlottedPlacesFactListPageViewModel _viewModel;
        private PlottedPlacesFactPageViewModel _parentViewModel;
        private bool _viewModelSet;

        public PlottedPlacesFactListPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is PlottedPlacesFactPageViewModel parentVM)
            {
                if (_viewModelSet)
                {
                    return;
                }

                // The flag makes the swap happen only once, so a later parent context is ignored.
                // Setting BindingContext below re-enters this method, but the list view model
                // fails the type check there.
                _viewModelSet = true;
                _parentViewModel = parentVM;

                _viewModel = parentVM.PlottedPlacesFactListPageViewModel;
                BindingContext = _viewModel;
                _viewModel.InitTileListSwitch(this);
            }
        }

        private void ViewModelOnOnItemSelected(object item)
        {
            if (item is Place place)
            {
                // The null-conditional calls skip focusing when no parent or map view model was
                // set.
                _parentViewModel?.PlottedPlacesFactMapPageViewModel?.FocusOnPlace(place);

                //swtich tabbed page to map page
                if (Parent is TabbedPage tabpage)
                {
                    if (tabpage.Children.Count > 0)
                    {
                        tabpage.CurrentPage = tabpage.Children[0];
                    }
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (_viewModel != null)
            {
                // Each appearance adds the handler and each disappearance removes it, so it is
                // never attached twice and a hidden page does not react to selections.
                _viewModel.OnItemSelected += ViewModelOnOnItemSelected;
            }
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (_viewModel != null)
            {
                _viewModel.OnItemSelected -= ViewModelOnOnItemSelected;
            }
        }
    }
}
