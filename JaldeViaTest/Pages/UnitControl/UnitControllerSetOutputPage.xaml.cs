/*
 * XAML-compiled content view whose button click hands off to the bound view model's SetOutput, so
 * the view model must be set as BindingContext before clicks do anything.
 */
using JaldeVia.Test.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.UnitControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnitControllerSetOutputPage : ContentView
    {
        public UnitControllerSetOutputPage()
        {
            InitializeComponent();
        }

        private async void OnSetButtonClicked(object sender, EventArgs e)
        {
            // A null or differently typed BindingContext makes the click a silent no-op.
            if (BindingContext is UnitControllerPageViewModel vm)
            {
                await vm.SetOutput();
            }
        }
    }
}
