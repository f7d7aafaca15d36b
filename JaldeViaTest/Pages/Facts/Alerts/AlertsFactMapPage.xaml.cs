/*
 * Shows one Alert by wrapping it in a view model that becomes the page's binding context for its
 * XAML bindings.
 */
using WelteRo.Models;
using JaldeVia.Test.ViewModels;
using SlideOverKit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Facts.Alerts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertsFactMapPage : MenuContainerPage
    {
        private readonly AlertsFactMapPageViewModel _viewModel;

        public AlertsFactMapPage(Alert alert)
        {
            InitializeComponent();
            // Gives pages pushed above this one an empty back-button title.
            NavigationPage.SetBackButtonTitle(this, "");

            _viewModel = new AlertsFactMapPageViewModel(alert);
            BindingContext = _viewModel;
        }
    }
}
