using JaldeVia.Test.Pages.TestStructure;
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages
{
    /// <summary>
    /// The first screen: signs in with the token saved by the last session, then replaces itself
    /// with the main menu, or with the login page when there is no usable token.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashPage : ContentPage
    {
        private readonly LoginPageViewModel viewModel;
        private bool started;

        public SplashPage()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            viewModel = LoginPageViewModel.Instance;
            BindingContext = viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Appearing again (e.g. after a resume) must not sign in a second time.
            if (started)
                return;
            started = true;

            if (await viewModel.LoginWithSavedToken())
            {
                Application.Current.MainPage = new MainMenuMasterDetail();
            }
            else
            {
                // The login page is the root of a NavigationPage, where App forwards sleep and
                // resume to it.
                Application.Current.MainPage = new NavigationPage(new LoginPage());
            }
        }
    }
}
