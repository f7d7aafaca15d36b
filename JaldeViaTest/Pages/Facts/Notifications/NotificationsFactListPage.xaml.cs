/*
 * Shows a notification list page whose view model is built from the given fact statistic
 * properties, and opens a detail page for a notification the view model reports as selected; that
 * handler is attached only while the page is on screen.
 */
using WelteRo.Models;
using JaldeVia.Test.Models;
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Facts.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsFactListPage
    {
        private readonly NotificationsFactListPageViewModel _viewModel;

        public NotificationsFactListPage(FactStatisticProperties properties)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            _viewModel = new NotificationsFactListPageViewModel(properties);
            BindingContext = _viewModel;

            _viewModel.InitTileListSwitch(this);
        }
        
        private async void ViewModelOnOnItemSelected(object item)
        {            
            // Selections that are not a Notification are ignored.
            if (!(item is Notification notification))
                return;

            await Navigation.PushAsync(new NotificationsFactDetailPage(notification));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.OnItemSelected += ViewModelOnOnItemSelected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Detaching here pairs with OnAppearing, so returning from the detail page leaves one
            // handler and one push per selection.
            _viewModel.OnItemSelected -= ViewModelOnOnItemSelected;
        }
    }
}
