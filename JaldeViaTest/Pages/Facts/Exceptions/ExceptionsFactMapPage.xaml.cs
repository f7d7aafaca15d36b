/*
 * Builds a SlideOverKit menu page for one event: it loads the compiled XAML, then wraps the event
 * in a view model that serves as the page's binding source.
 */
using WelteRo.Models;
using JaldeVia.Test.ViewModels;
using SlideOverKit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Facts.Exceptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExceptionsFactMapPage : MenuContainerPage
    {
        private readonly ExceptionsFactMapPageViewModel _viewModel;

        public ExceptionsFactMapPage(Event @event)
        {
            InitializeComponent();
            // An empty title leaves no back-button text on pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, "");
            _viewModel = new ExceptionsFactMapPageViewModel(@event);
            BindingContext = _viewModel;
        }
    }
}
