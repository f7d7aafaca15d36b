using System;
using JaldeVia.Test.Pages.TestStructure;
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages
{
    /// <summary>
    /// Credential login against the environment chosen in the picker; on success the main menu
    /// replaces the whole navigation stack.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        private readonly LoginPageViewModel viewModel;

        public LoginPage()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            viewModel = LoginPageViewModel.Instance;
            BindingContext = viewModel;
        }

        private async void OnLoginClicked(object sender, EventArgs e)
        {
            // A second tap while a login is running is ignored.
            if (viewModel.IsLoading)
                return;

            await viewModel.Login();

            // Login reports every failure through IsError and leaves IsLoading set only on success.
            if (!viewModel.IsError && viewModel.IsLoading)
            {
                Application.Current.MainPage = new MainMenuMasterDetail();
            }
        }

        /// <summary>
        /// Called by App while this page is on top: the keyboard is put away.
        /// </summary>
        public void OnSleep()
        {
            UserNameEntry.Unfocus();
            PasswordEntry.Unfocus();
        }

        /// <summary>
        /// Called by App while this page is on top: the user name field takes the focus again when
        /// it is still empty.
        /// </summary>
        public void OnResume()
        {
            if (string.IsNullOrEmpty(viewModel.UserName))
            {
                UserNameEntry.Focus();
            }
        }
    }
}
