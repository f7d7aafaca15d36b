/*
 * Shows alerts content on the main map list page, building its own view model from the parent
 * page's view model and binding to it.
 */
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.MainMap
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainMapListPageAlertsView : ContentView
	{
		MainMapListPageAlertsViewModel viewModel;
		
		public MainMapListPageAlertsView (MainMapListPageViewModel	parentViewModel)
		{
			this.InitializeComponent ();
			this.viewModel	=	new MainMapListPageAlertsViewModel (parentViewModel);
			// The XAML bindings resolve against this alerts view model, not the parent's.
			this.BindingContext	=	this.viewModel;
		}		
	}
}
