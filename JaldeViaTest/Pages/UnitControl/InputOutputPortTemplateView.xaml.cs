/*
 * Code-behind for a reusable content view whose layout comes from its XAML, compiled at build
 * time.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.UnitControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InputOutputPortTemplateView : ContentView
    {
    	public InputOutputPortTemplateView() 
    	{
    		// Loads the XAML content; anything it declares is unavailable until this call returns.
    		InitializeComponent();
    	}
    }
}
