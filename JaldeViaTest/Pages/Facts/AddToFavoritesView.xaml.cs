/*
 * Code-behind for a Xamarin.Forms view; its constructor loads the layout compiled from the paired
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Facts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddToFavoritesView : ContentView
    {
        public AddToFavoritesView()
        {
            InitializeComponent();
        }
    }
}
