using Xamarin.Forms;
using Xamarin.Forms.Internals;
using JaldeVia.Test.Helpers;
using JaldeVia.Test.Resources;
using JaldeVia.Test.ViewModels;
using JaldeVia.Test.Views.Facts;
using WelteRo.Api;
using WelteRo.Api.Client;
using Plugin.Multilingual;
using SkiaSharp;

namespace JaldeVia.Test.Pages.MainMap
{		
	public partial class MainMapListPageAlertsView : ContentView
	{
		JaldeVia.Test.ViewModels.MainMapListPageAlertsViewModel viewModel;
		
		public MainMapListPageAlertsView (JaldeVia.Test.ViewModels.MainMapListPageViewModel	parentViewModel)
		{
			this.InitializeComponent ();
			this.viewModel	=	new JaldeVia.Test.ViewModels.MainMapListPageAlertsViewModel (parentViewModel);
			// XAML bindings such as Entities, LoadingCommand and IsRefreshing resolve against this
			// alerts view model, built from the parent's view model.
			this.BindingContext	=	this.viewModel;
		}		
	}
}
