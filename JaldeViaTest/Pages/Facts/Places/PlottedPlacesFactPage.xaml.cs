/*
 * Builds one PlottedPlacesFactPageViewModel from the given properties and makes it this tabbed
 * page's binding context.
 */
using JaldeVia.Test.Logic;
using JaldeVia.Test.Models;
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Facts.Places
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlottedPlacesFactPage : TabbedPage
    {
        PlottedPlacesFactPageViewModel viewModel;

        public PlottedPlacesFactPage(FactStatisticProperties properties)
        {
            InitializeComponent();
            // An empty title leaves no text beside the back arrow of pages pushed above this one.
            NavigationPage.SetBackButtonTitle(this, "");
            viewModel = new PlottedPlacesFactPageViewModel(properties);
            BindingContext = viewModel;
        }
    }
}
