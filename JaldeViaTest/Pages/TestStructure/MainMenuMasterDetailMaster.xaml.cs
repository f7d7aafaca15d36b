/*
 * Builds the side menu of a master-detail layout and a version label shown with it. The page
 * creates its view model in the constructor, exposes the XAML list view to outside code, and asks
 * the view model to rebuild the menu each time the page appears. The view model assembles a fixed
 * list of page entries, adds a help entry when the server reports recognized custom item ids,
 * appends log out, then replaces the contents of the bound observable collection. Property changes
 * flow through SetField, which only notifies when a value really changes.
 */
using WelteRo.ApiAccess;
using WelteRo.Models;
using JaldeVia.Test.Interfaces;
using JaldeVia.Test.Pages.Facts;
using JaldeVia.Test.Pages.Finders;
using JaldeVia.Test.Pages.MainMap;
using JaldeVia.Test.Resources;
using JaldeVia.Test.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace JaldeVia.Test.Pages.TestStructure
{

    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class MainMenuMasterDetailMaster : ContentPage
    {
        /// <summary>
        /// Public field handing the XAML list view to outside code; it is only filled once the
        /// constructor has run InitializeComponent.
        /// </summary>
        public ListView ListView;

        public MainMenuMasterDetailMaster()
        {
            InitializeComponent();

            // An empty title means pages pushed from here show a back button without text.
            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = new MainMenuMasterDetailMasterViewModel();

            ListView = MenuItemsListView;
        }

        /// <summary>
        /// Runs on every appearance, so the menu is rebuilt each time; the cast relies on the
        /// binding context set in the constructor.
        /// </summary>
        protected override async void OnAppearing()
        {
            await (BindingContext as MainMenuMasterDetailMasterViewModel).SetMenuItemsAsync();
        }

        public class MainMenuMasterDetailMasterViewModel : INotifyPropertyChanged
        {
            private string _version;

            public ObservableCollection<MainMenuMasterDetailMenuItem> MenuItems { get; set; }
            public CommonInfoViewModel CommonInfo { get; }
            /// <summary>
            /// Computed on each read: true only when the theme has a main logo image and also
            /// enables the bottom menu logo.
            /// </summary>
            public bool IsBottomLogoVisible => CommonInfo.ThemeManager.MainLogoImage != null && CommonInfo.ThemeManager.IsMenuBottomLogoVisible;

            public string Version
            {
                get => _version;
                // Assigning the same text again raises no PropertyChanged.
                set => SetField(ref _version, value);
            }

            public MainMenuMasterDetailMasterViewModel()
            {
                MenuItems = new ObservableCollection<MainMenuMasterDetailMenuItem>();

                CommonInfo = CommonInfoViewModel.Instance;

                // Each platform supplies its own version and build numbers through the dependency
                // service.
                string versionInfo = DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber();
                string build = DependencyService.Get<IAppVersionAndBuild>().GetBuildNumber();

                // For version "1.2" and build "34" the label reads "v 1.2 (34)".
                Version = "v " + versionInfo + " (" + build + ")";
            }

            public async Task SetMenuItemsAsync()
            {
                // Fixed entries with ids 0 to 4; the optional help entry uses 5 and log out uses
                // 7.
                var menuItems = new List<MainMenuMasterDetailMenuItem>
                {
                    new MainMenuMasterDetailMenuItem {Id = 0, Title = AppResources.VehicleFacts, TargetType = typeof (VehicleGroupFactsPage)},
                    new MainMenuMasterDetailMenuItem { Id = 1, Title = AppResources.Statistics, TargetType = typeof(StatisticsPage) },
                    new MainMenuMasterDetailMenuItem { Id = 2, Title = AppResources.Vehicles, TargetType = typeof(VehicleGroupFinderPage) },
                    new MainMenuMasterDetailMenuItem { Id = 3, Title = AppResources.Places, TargetType = typeof(PlaceGroupFinderPage) },
                    new MainMenuMasterDetailMenuItem { Id = 4, Title = AppResources.MainMap, TargetType = typeof(MainMapPage) },
                };

                // Custom items go before log out, keeping log out as the last entry. Without them
                // (no network, a failed call) the menu keeps its other entries.
                try
                {
                    await AddCustomMenuItems(menuItems);
                }
                catch (Exception ex)
                {
                    // The error is reported to App Center Crashes and then swallowed, so the menu
                    // still gets built.
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                }

                menuItems.Add(new MainMenuMasterDetailMenuItem { Id = 7, Title = AppResources.LogOut, TargetType = typeof(LogoutPage) });

                // Clearing after the server call, just before the copy, keeps repeated or
                // overlapping appearances from stacking duplicate entries.
                MenuItems.Clear();
                foreach (var menuItem in menuItems)
                {
                    MenuItems.Add(menuItem);
                }
            }

            private async Task AddCustomMenuItems(List<MainMenuMasterDetailMenuItem> menuItems)
            {
                // Waits on a server call; a failure here propagates to SetMenuItemsAsync, which
                // leaves the help entry out.
                List<UserMenuItem> customMenuItems = await WelteRoClient.Instance.GetList<UserMenuItem>("Users/_.getCustomMenuItems");

                // The help entry appears if at least one returned item carries one of these ids;
                // the whole returned list, recognized or not, is passed on as the entry's
                // parameter.
                var knownMenuItems = new[] { "mi-ex-contact-us", "mi-ex-privacy", "mi-ex-tnc", "mi-ex-app-about", "mi-ex-app-faq", "mi-ex-app-failure", "mi-ex-app-suggest" };

                if (customMenuItems.Any(mi => knownMenuItems.Contains(mi.Id)))
                {
                    menuItems.Add(new MainMenuMasterDetailMenuItem { Id = 5, Title = AppResources.HelpOptions, TargetType = typeof(HelpOptionsPage), Parameter = customMenuItems });
                }
            }

            #region INotifyPropertyChanged Implementation
            public event PropertyChangedEventHandler PropertyChanged;
            void OnPropertyChanged([CallerMemberName] string propertyName = "")
            {
                // With no subscribers there is nothing to raise.
                if (PropertyChanged == null)
                    return;

                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
            {
                // Uses the type's default equality, so for strings two equal values count as
                // unchanged and return false without notifying.
                if (EqualityComparer<T>.Default.Equals(field, value)) return false;
                field = value;
                OnPropertyChanged(propertyName);
                return true;
            }
            #endregion
        }
    }
}
