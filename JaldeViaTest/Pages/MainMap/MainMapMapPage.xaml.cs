/*
 * Code-behind of the main map page, which binds to the shared MainMapMapPageViewModel instance and
 * has it plot all entities each time the page is built.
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
    public partial class MainMapMapPage : SlideOverKit.MenuContainerPage
    {
        /// <summary>
        /// This is the same instance for every page, so plotted state survives a new page.
        /// </summary>
        private MainMapMapPageViewModel viewModel;

        public MainMapMapPage ()
        {
            InitializeComponent ();
            NavigationPage.SetBackButtonTitle (this, "");
            this.viewModel = MainMapMapPageViewModel.Instance;
            this.BindingContext = viewModel;
            // The page is bound before plotting, so the bound map sees what PlotAll produces.
            viewModel.PlotAll ();
        }
    }
}
