using Xamarin.Forms;

namespace JaldeVia.Test.Pages
{
    /// <summary>
    /// Marks the menu's log out entry: MainMenuMasterDetail compares TargetType with this type and
    /// logs out instead of opening a page, so it is never shown.
    /// </summary>
    public class LogoutPage : ContentPage
    {
    }
}
