/*
 * Builds a reusable background image view that takes its scaling mode from a shared customization
 * setting.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BackgroundImageView : ContentView
    {
        public BackgroundImageView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the XAML-named BackgroundImage; the
            // setting is cast to the Aspect enum.
            BackgroundImage.Aspect = (Aspect)global::Common.Customization.CustomizationSettings.DefaultBackgroundImageAspect;
        }
    }
}
