using System;
using JaldeVia.Test;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Common.Android
{
    /// <summary>
    /// Back-button handling for the app's main activity: on the main menu, back asks whether to
    /// leave the app (the texts are the ones the main menu puts on App); anywhere else it does
    /// the default back.
    /// </summary>
    public class MainActivityHelper
    {
        private readonly FormsAppCompatActivity _activity;
        private readonly App _app;

        public MainActivityHelper(FormsAppCompatActivity activity, App app)
        {
            _activity = activity;
            _app = app;
        }

        public async void HandleOnBackPressed(Action defaultBack)
        {
            if (!IsOnMainMenu())
            {
                defaultBack();
                return;
            }

            if (await _app.MainPage.DisplayAlert(App.Confirmation, App.DoYouWantToExitTheApplication, App.Yes, App.No))
            {
                _activity.Finish();
            }
        }

        /// <summary>
        /// The main menu is a flyout page in view with its menu closed and its detail on its first
        /// page; a back there has nothing left to go back to.
        /// </summary>
        private bool IsOnMainMenu()
        {
            Page page = _app.MainPage;
            while (page is NavigationPage navigationPage)
            {
                page = navigationPage.CurrentPage;
            }

            if (!(page is FlyoutPage menu) || menu.IsPresented)
            {
                return false;
            }

            return !(menu.Detail is NavigationPage detail) || detail.Navigation.NavigationStack.Count <= 1;
        }
    }
}
