/*
 * Shows one notification and, when it arrives without its place, fetches that place from the API
 * in the background. The constructor stores the notification and starts the load, which sets
 * IsLoading around the request and turns any failure into an error message.
 */
using WelteRo.ApiAccess;
using WelteRo.Models;
using System.Threading.Tasks;

namespace JaldeVia.Test.ViewModels
{
    public class NotificationsFactDetailPageViewModel : ViewModelBase
    {
        private Notification notification;

        public Notification Notification
        {
            get => notification;
            set => SetField(ref notification, value);
        }

        public NotificationsFactDetailPageViewModel(Notification notification)
        {
            this.Notification = notification;

            // Not awaited, so the constructor returns at once and the place appears only when the
            // request finishes.
            GetNotificationDetails();
        }

        private async Task GetNotificationDetails()
        {
            try
            {
                IsLoading = true;

                if (Notification != null && Notification.Place == null)
                {
                    var notificationWithPlace = await WelteRoClient.Instance.GetSingle<Notification>($"Notifications({Notification.Id})?$expand=place");
                    Notification.Place = notificationWithPlace.Place;
                    // Place is set on the existing object, so the Notification setter does not run
                    // and the change is announced here instead.
                    OnPropertyChanged(nameof(Notification));
                }
            }
            catch (System.Exception ex)
            {
                SetError(Resources.AppResources.ErrorMessageErrorGettingNotificationDetails + ":", ex);
            }
            finally
            {
                IsLoading = false;
            }
        }
    }
}
