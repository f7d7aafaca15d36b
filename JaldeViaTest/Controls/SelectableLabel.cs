using Xamarin.Forms;

namespace JaldeVia.Test.Controls
{
    /// <summary>
    /// A label whose text the user can select and copy; the platform renderer makes the native
    /// text view selectable.
    /// </summary>
    public class SelectableLabel : Label
    {
    }
}
