/*
 * Reusable ContentView whose only code builds its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorView : ContentView
    {
        public ErrorView()
        {
            // Creates the child elements declared in the compiled XAML.
            InitializeComponent();
        }
    }
}
