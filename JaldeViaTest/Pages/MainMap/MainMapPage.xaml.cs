/*
 * Hosts the map tabs, registers itself with the shared view model singleton when built, starts the
 * map view model's active tracking whenever shown and stops it when hidden.
 */
using System;
using System.Runtime.CompilerServices;
using JaldeVia.Test.Logic;
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.MainMap
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class MainMapPage : TabbedPage
    {
        public MainMapPage ()
        {
            InitializeComponent ();

            NavigationPage.SetBackButtonTitle (this, "");

            // Each new page overwrites this shared reference, so the singleton points at the most
            // recently built instance.
            MainMapMapPageViewModel.Instance.CurrentTabbedPage = this;
        }

        protected override void OnAppearing ()
        {
            base.OnAppearing ();
            MainMapMapPageViewModel.Instance.MapViewModel.StartActiveTracking();
        }

        protected async override void OnDisappearing ()
        {
            base.OnDisappearing ();
            // As an async void override, this returns to the caller before tracking has finished
            // stopping.
            await MainMapMapPageViewModel.Instance.MapViewModel.StopActiveTracking();
        }
    }
}
