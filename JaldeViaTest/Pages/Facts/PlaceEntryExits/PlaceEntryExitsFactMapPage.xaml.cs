/*
 * Builds a map page for one geofence entry/exit record: the constructor loads the XAML layout,
 * clears the back-button title, then binds a view model built from that record.
 */
using WelteRo.Models;
using JaldeVia.Test.ViewModels;
using SlideOverKit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Facts.PlaceEntryExits
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaceEntryExitsFactMapPage : MenuContainerPage
    {
        private readonly PlaceEntryExitsFactMapPageViewModel _viewModel;

        public PlaceEntryExitsFactMapPage(GeofenceEntryExit placeEntryExit)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            _viewModel = new PlaceEntryExitsFactMapPageViewModel(placeEntryExit);
            // XAML bindings resolve only after this assignment, so they see the record passed to
            // the constructor.
            BindingContext = _viewModel;
        }
    }
}
