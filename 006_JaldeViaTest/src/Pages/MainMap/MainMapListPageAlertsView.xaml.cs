using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.MainMap
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainMapListPageAlertsView : ContentView
	{
	}
}
