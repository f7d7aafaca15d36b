/*
 * Swaps a parent PlottedPlacesFactPageViewModel given as binding context for that model's
 * PlottedPlacesFactMapPageViewModel, so the page's bindings read from the map model. This swap
 * happens once per page instance.
 */
using JaldeVia.Test.Logic;
using JaldeVia.Test.Models;
using JaldeVia.Test.ViewModels;
using JaldeVia.Test.Views.Map;
using SlideOverKit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Facts.Places
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlottedPlacesFactMapPage : MenuContainerPage
    {
        PlottedPlacesFactMapPageViewModel viewModel;
        /// <summary>
        /// Set once the swap has happened, so that later parent view models bound to this page are
        /// ignored.
        /// </summary>
        private bool viewModelSet;
        public PlottedPlacesFactMapPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
        }

        public PlottedPlacesFactMapPage(FactStatisticProperties properties) : this()
        {
            BindingContext = new PlottedPlacesFactPageViewModel(properties);
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var parentViewModel = BindingContext as PlottedPlacesFactPageViewModel;
            if (parentViewModel != null && !viewModelSet)
            {
                viewModelSet = true;
                viewModel = parentViewModel.PlottedPlacesFactMapPageViewModel;
                // This assignment raises OnBindingContextChanged again; the cast then yields null,
                // so the swap does not repeat.
                BindingContext = viewModel;
            }
        }

    }
}
