using System.CodeDom.Compiler;
using Xamarin.Forms;

namespace JaldeVia.Test.Pages.UnitControl
{
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class InputOutputPortTemplateView : ContentView
    {
    	public InputOutputPortTemplateView() 
    	{
    		// Needs InverseBoolConverter in an ancestor or application resource dictionary.
    		InitializeComponent();
    	}
    }
}
