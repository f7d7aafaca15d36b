/*
 * Builds a view whose XAML binds to its own view model, created from the parent list page's view
 * model and set as the binding context.
 */
using DLToolkit.Forms.Controls;
using JaldeVia.Test.ViewModels;
using JaldeVia.Test.Views.Facts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.MainMap
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMapListPageExceptionsView : ContentView
    {
        MainMapListPageExceptionsViewModel viewModel;

        /// <summary>
        /// The main constructor.
        /// </summary>
        /// <param name="parentViewModel"></param>
        public MainMapListPageExceptionsView (MainMapListPageViewModel parentViewModel)
        {
            // Creates the XAML-defined child elements, which exist only after this call.
            InitializeComponent ();

            viewModel = new MainMapListPageExceptionsViewModel (parentViewModel);

            // Child elements inherit this binding context unless they set their own.
            BindingContext = viewModel;
        }
    }
}
