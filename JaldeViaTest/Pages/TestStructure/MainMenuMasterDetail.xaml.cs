/*
 * Runs the app's main menu as a master-detail page. Picking a menu item either asks to log out,
 * opens a web address in the browser, or creates a page from the item's target type and shows it
 * as the detail inside a new navigation stack. The constructor wires up the selection handler and
 * fills App's static text fields from the localized resources.
 */
using JaldeVia.Test.Pages.Facts;
using JaldeVia.Test.Logic;
using JaldeVia.Test.Resources;
using JaldeVia.Test.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.TestStructure
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [System.Obsolete]
    public partial class MainMenuMasterDetail : MasterDetailPage
    {
        public MainMenuMasterDetail()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            // MasterPage exists only after InitializeComponent, so this subscription has to come
            // after that call.
            MasterPage.ListView.ItemSelected += ListView_ItemSelected;

            MasterBehavior = MasterBehavior.SplitOnPortrait;

            App.Yes = AppResources.Yes;
            App.No = AppResources.No;
            App.Confirmation = AppResources.Confirmation;
            App.DoYouWantToExitTheApplication = AppResources.DoYouWantToExitTheApplication;
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MainMenuMasterDetailMenuItem;
            if (item == null)
                return;

            if (item.TargetType == typeof(LogoutPage))
            {
                Logout();
            }
            else if (item.TargetType == typeof(Uri))
            {
                // Parameter must turn into an absolute address string, or the Uri constructor
                // throws.
                await Xamarin.Essentials.Browser.OpenAsync(new Uri(item.Parameter.ToString()));
            }
            else if (item.TargetType == typeof(HelpOptionsPage))
            {
                // HelpOptionsPage receives Parameter as a constructor argument, while other
                // targets need a parameterless constructor.
                Page page = (Page)Activator.CreateInstance(item.TargetType, item.Parameter);
                page.Title = item.Title;

                Detail = new NavigationPage(page);
            }

            else
            {
                Page page = (Page)Activator.CreateInstance(item.TargetType);
                page.Title = item.Title;

                Detail = new NavigationPage(page);
            }

            IsPresented = false;

            // Clearing the selection lets the same item be picked again. It also raises
            // ItemSelected with null, which the check above ignores.
            MasterPage.ListView.SelectedItem = null;
        }


        void Logout()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DisplayAlert("", AppResources.AreYouSureYouWantToLogOut + " " + AppResources.WarningLogoutWillClearMainMap, AppResources.Yes, AppResources.No))
                {
                    await LoginPageViewModel.Instance.Logout();
                    // Replacing MainPage throws away this whole menu and its navigation history.
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                }
            });
        }
    }
}
