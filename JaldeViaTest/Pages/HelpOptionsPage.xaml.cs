/*
 * Builds the help menu from the user's menu entries and acts on taps. On first appearance,
 * OnAppearing maps known entry ids to menu items with a fixed display order and fills the view
 * model's shared collection. A tap goes from MenuItemTapped to OnMenuOptionSelected, which opens a
 * link in the browser or pushes a contact or feedback page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Common.Customization;
using WelteRo.Models;
using JaldeVia.Test.Pages.TestStructure;
using JaldeVia.Test.Resources;
using JaldeVia.Test.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JaldeVia.Test.Pages
{
    /// <summary>
    /// Holds only the collection the page fills; it starts empty and nothing here clears it.
    /// </summary>
    public class HelpOptionsPageViewModel : ViewModelBase
    {
        private readonly ObservableCollection<MainMenuMasterDetailMenuItem> menuItems =
            new ObservableCollection<MainMenuMasterDetailMenuItem>();
        public ObservableCollection<MainMenuMasterDetailMenuItem> MenuItems => menuItems;
    }

    public partial class HelpOptionsPage : ContentPage
    {
        private HelpOptionsPageViewModel viewModel;
        /// <summary>
        /// Source entries read on each build in OnAppearing; unknown ids are ignored.
        /// </summary>
        private readonly IEnumerable<UserMenuItem> userMenuItems;

        public HelpOptionsPage(IEnumerable<UserMenuItem> userMenuItems)
        {
            InitializeComponent();
            viewModel = new HelpOptionsPageViewModel();
            // The binding context is set before any items exist, so the bound list fills through
            // collection change events.
            BindingContext = viewModel;
            this.userMenuItems = userMenuItems;
        }

        protected override void OnAppearing()
        {
            // The guard keeps items from being added twice when the page reappears, for example
            // after a pushed page is popped.
            if (viewModel.MenuItems.Count > 0)
                return;

            var options = new List<MainMenuMasterDetailMenuItem>();
            foreach (var menuItem in userMenuItems)
            {
                // Contact us is offered only when Details is present, because that value becomes
                // the page's constructor argument.
                if (menuItem.Id == "mi-ex-contact-us" && menuItem.Details != null)
                    options.Add(new MainMenuMasterDetailMenuItem
                    {
                        Title = AppResources.ContactUs, TargetType = typeof(ContactUsPage),
                        Parameter = menuItem.Details, Order = 5
                    });
                else if (menuItem.Id == "mi-ex-privacy")
                    options.Add(new MainMenuMasterDetailMenuItem
                    {
                        Title = AppResources.PrivacyNotice, TargetType = typeof(Uri),
                        Parameter = menuItem.Link, Order = 3
                    });
                else if (menuItem.Id == "mi-ex-tnc")
                    options.Add(new MainMenuMasterDetailMenuItem
                    {
                        Title = AppResources.TermsConditions, TargetType = typeof(Uri),
                        Parameter = menuItem.Link, Order = 4
                    });
                else if (menuItem.Id == "mi-ex-app-about")
                    options.Add(new MainMenuMasterDetailMenuItem
                    {
                        Title = AppResources.About, TargetType = typeof(Uri), Parameter = menuItem.Link,
                        Order = 6
                    });
                else if (menuItem.Id == "mi-ex-app-faq")
                    options.Add(new MainMenuMasterDetailMenuItem
                    {
                        Title = AppResources.FAQ, TargetType = typeof(Uri), Parameter = menuItem.Link,
                        Order = 0
                    });
                else if (menuItem.Id == "mi-ex-app-failure")
                    options.Add(new MainMenuMasterDetailMenuItem
                    {
                        Title = AppResources.ReportAppFailure, TargetType = typeof(FeedbackPage),
                        Parameter = UserFeedbackType.AppFailures, Order = 2
                    });
                else if (menuItem.Id == "mi-ex-app-suggest")
                    options.Add(new MainMenuMasterDetailMenuItem
                    {
                        Title = AppResources.ReportSuggestion, TargetType = typeof(FeedbackPage),
                        Parameter = UserFeedbackType.Suggestions, Order = 1
                    });
            }

            // Items sort by Order: FAQ 0, suggestion 1, failure 2, privacy 3, terms 4, contact 5,
            // about 6. OrderBy is stable, so duplicate ids keep their input order and each appears
            // once per entry.
            options.OrderBy(m => m.Order).ToList().ForEach(viewModel.MenuItems.Add);
        }

        private async Task OnMenuOptionSelected(ContentView item, TappedEventArgs e)
        {
            // The tapped item arrives as the tap's parameter; any other parameter type ends the
            // handler without action.
            var menuItem = e.Parameter as MainMenuMasterDetailMenuItem;
            if (menuItem == null)
                return;
            // The row stays highlighted while the awaited action runs and returns to transparent
            // after it.
            item.BackgroundColor = Color.FromHex(CustomizationSettings.DefaultPrimaryColor);
            if (menuItem.TargetType == typeof(Uri))
            {
                await Browser.OpenAsync(new Uri(menuItem.Parameter.ToString()), BrowserLaunchMode.SystemPreferred);
            }
            else if (menuItem.TargetType == typeof(ContactUsPage) || menuItem.TargetType == typeof(FeedbackPage))
            {
                // CreateInstance chooses the constructor that takes the parameter: Details for
                // ContactUsPage, a UserFeedbackType for FeedbackPage.
                var page = (Page)Activator.CreateInstance(menuItem.TargetType, menuItem.Parameter);
                page.Title = menuItem.Title;
                await Navigation.PushAsync(page);
            }

            item.BackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// The handler is async void to fit the event signature. The casts assume the sender is a
        /// ContentView and the arguments are TappedEventArgs.
        /// </summary>
        private async void MenuItemTapped(object sender, EventArgs e)
        {
            await OnMenuOptionSelected((ContentView)sender, (TappedEventArgs)e);
        }
    }
}
