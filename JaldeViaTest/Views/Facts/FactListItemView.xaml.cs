/*
 * Code-behind for a Xamarin.Forms view whose layout is compiled from XAML.
 */
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Views.Facts
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FactListItemView : Xamarin.Forms.ContentView
	{
		public FactListItemView()
		{
			// Builds the child elements declared in the XAML.
			InitializeComponent();
		}
	}
}
