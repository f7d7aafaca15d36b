/*
 * Code-behind for a Xamarin.Forms page that loads its compiled XAML layout and closes itself when
 * its tap gesture fires.
 */
using System;
using WelteRo.Models;
using JaldeVia.Test.Logic;
using JaldeVia.Test.Views.Common;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Facts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleFactsPage : ContentPage
    {
        public VehicleFactsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pops this page off the navigation stack, returning to the page beneath it.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private void Fact_Tapped(object sender, EventArgs e)
        {
        }
    }
}
