/*
 * Hosts the places list as a compiled XAML view that builds its own view model from the parent
 * list page's view model and binds to it.
 */
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.MainMap
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainMapListPagePlacesView : ContentView
	{
        private MainMapListPagePlacesViewModel viewModel;
        
        public MainMapListPagePlacesView(MainMapListPageViewModel parentViewModel)
		{
			InitializeComponent ();

            viewModel = new MainMapListPagePlacesViewModel(parentViewModel);
            // Setting BindingContext here replaces any context inherited from the parent, so the
            // view's XAML bindings resolve against this view model.
            this.BindingContext = viewModel;
		}
	}
}
