/*
 * A Xamarin.Forms content view with no code of its own; its layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DateRangePickerView : ContentView
    {
        public DateRangePickerView()
        {
            // Builds the child elements declared in the XAML, so named elements exist after this
            // call.
            InitializeComponent();
        }
    }
}
