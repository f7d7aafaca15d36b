/*
 * Shows a map page whose binding context starts as a DrivingFactPageViewModel and is then swapped
 * for that model's DrivingFactMapPageViewModel, which is refreshed once. The properties
 * constructor creates the parent view model, which triggers this swap in OnBindingContextChanged.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SlideOverKit;

using JaldeVia.Test.ViewModels;
using JaldeVia.Test.Models;

namespace JaldeVia.Test.Pages.Facts.Driving
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrivingFactMapPage : MenuContainerPage
    {
        private DrivingFactMapPageViewModel _viewModel;
        /// <summary>
        /// Becomes true after the first swap, so a DrivingFactPageViewModel assigned later stays
        /// bound as is.
        /// </summary>
        private bool _viewModelSet = false;

        public DrivingFactMapPage()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
        }

        public DrivingFactMapPage(FactStatisticProperties properties):
            this()
        {
            BindingContext = new DrivingFactPageViewModel(properties);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var vm = this.BindingContext as DrivingFactPageViewModel;
            if (vm != null)
            {
                if (_viewModelSet) return;
                _viewModelSet = true;

                _viewModel = vm.DrivingFactMapPageViewModel;
                // Reassigning re-enters OnBindingContextChanged, but the map view model fails the
                // cast, so only the base call runs.
                BindingContext = _viewModel;
                // Runs after rebinding, so refreshed values reach bindings already pointing at the
                // map view model.
                _viewModel.RefreshData();
            }
        }
    }
}
