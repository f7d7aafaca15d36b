/*
 * Tabbed page for a single trip that loads its compiled XAML and blanks its back-button title.
 */
using WelteRo.Models;
using JaldeVia.Test.Logic;
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Facts.Trips
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripsFactPage : TabbedPage
    {
        private TripsFactMapPageViewModel viewModel;

        public TripsFactPage(Trip trip)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            // The view model is built from the trip passed in.
            viewModel = new TripsFactMapPageViewModel(trip);
            // Child tabs that set no BindingContext of their own inherit this view model.
            this.BindingContext = viewModel;
        }
    }
}
