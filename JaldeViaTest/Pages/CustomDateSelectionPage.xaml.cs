/*
 * Shows a page for choosing a custom date range, binding it to a view model built from the range
 * passed in, and returns to the previous page when OK is tapped.
 */
using JaldeVia.Test.Models;
using JaldeVia.Test.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomDateSelectionPage : ContentPage
    {
        CustomDateSelectionPageViewModel viewModel;

        public CustomDateSelectionPage(DateTimeRange dateTimeRange)
        {
            InitializeComponent();

            // Remove title at back button.
            NavigationPage.SetBackButtonTitle(this, "");

            // The view model is kept in a field and set as the binding context, so the page's
            // bindings resolve against it.
            viewModel = new CustomDateSelectionPageViewModel(dateTimeRange);
            BindingContext = viewModel;
        }

        private async void OnOkButtonClicked(object sender, EventArgs e)
        {
            // OK only pops this page; the handler returns no value.
            await Navigation.PopAsync();
        }
    }
}
