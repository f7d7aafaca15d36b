/*
 * Reusable ContentView; its constructor only builds the XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingView : ContentView
    {
        public LoadingView()
        {
            // Without this call the view would have no content.
            InitializeComponent();
        }
    }
}
