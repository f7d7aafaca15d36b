/*
 * ContentView with no behavior beyond loading its XAML-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListLoadingView : ContentView
    {
        public ListLoadingView()
        {
            // Builds the view tree compiled from the matching XAML.
            InitializeComponent();
        }
    }
}
