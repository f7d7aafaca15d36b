/*
 * Code-behind for a XAML-compiled page built on SlideOverKit's MenuContainerPage, so it can host a
 * slide-out menu.
 */
using JaldeVia.Test.Views.Map;
using SlideOverKit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Facts.Trips
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripsFactMapPage : MenuContainerPage
    {
        public TripsFactMapPage()
        {
            InitializeComponent();
            // An empty title leaves pages pushed above this one with no back-button text.
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
