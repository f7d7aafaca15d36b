using JaldeVia.Test.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JaldeVia.Test.Logic;

namespace JaldeVia.Test.Pages.Facts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleGroupFactsPage : ContentPage
    {
        
    }
}
