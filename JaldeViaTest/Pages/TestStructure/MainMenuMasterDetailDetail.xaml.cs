/*
 * Compiled-XAML content page that builds its controls and sets its back-button title when
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.TestStructure
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuMasterDetailDetail : ContentPage
    {
        public MainMenuMasterDetailDetail()
        {
            InitializeComponent();
            // Sets the back button shown on pages pushed above this one, not on this page.
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
