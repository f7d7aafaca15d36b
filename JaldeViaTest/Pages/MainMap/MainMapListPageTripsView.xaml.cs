/*
 * Loads its XAML layout, then builds a trips view model from the parent page's view model and uses
 * it as its binding context.
 */
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.MainMap
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class MainMapListPageTripsView : ContentView
    {
        private readonly MainMapListPageTripsViewModel _viewModel;

        public MainMapListPageTripsView(MainMapListPageViewModel parentViewModel)
        {
            InitializeComponent();
            
            _viewModel = new MainMapListPageTripsViewModel(parentViewModel);
            // Its XAML bindings resolve against this view model once it is assigned.
            BindingContext = _viewModel;
        }
    }
}
