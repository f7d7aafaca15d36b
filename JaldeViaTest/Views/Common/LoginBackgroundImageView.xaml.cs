/*
 * Sets up the login background view and applies the aspect from the customization settings to its
 * image.
 */
using Common.Customization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginBackgroundImageView : ContentView
    {
        public LoginBackgroundImageView()
        {
            InitializeComponent();

            // The setting is cast to Xamarin's Aspect enum.
            BackgroundImage.Aspect = (Aspect)CustomizationSettings.DefaultBackgroundImageAspect;
        }
    }
}
