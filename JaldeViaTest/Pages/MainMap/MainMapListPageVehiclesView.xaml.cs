/*
 * Loads the compiled XAML for the vehicles list view, then binds it to a new view model built from
 * the parent page's view model.
 */
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.MainMap
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainMapListPageVehiclesView : ContentView
	{
        MainMapListPageVehiclesViewModel viewModel;
        public MainMapListPageVehiclesView (MainMapListPageViewModel parentViewModel)
		{
			InitializeComponent ();
            viewModel = new MainMapListPageVehiclesViewModel(parentViewModel);
            // Bindings declared in the XAML resolve against this view model instance.
            this.BindingContext = viewModel;
		}
	}
}
