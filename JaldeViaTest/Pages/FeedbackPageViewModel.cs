/*
 * Holds the state of a feedback form and sends it to the server. The constructor copies the
 * current user's name and email once. Submit posts the text with the feedback type fixed at
 * construction, clears the text on success, shows a toast either way and reports failures to crash
 * tracking. Busy stops a second submit from starting while one is in flight.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using WelteRo.ApiAccess;
using WelteRo.Models;
using JaldeVia.Test.Resources;
using JaldeVia.Test.Utils;
using JaldeVia.Test.ViewModels;

namespace JaldeVia.Test.Pages
{
    public class FeedbackPageViewModel : ViewModelBase
    {
        private readonly UserFeedbackType userFeedbackType;

        public FeedbackPageViewModel(UserFeedbackType userFeedbackType)
        {
            this.userFeedbackType = userFeedbackType;
            Username = CommonInfoViewModel.Instance.CurrentUser.Username;
            Email = CommonInfoViewModel.Instance.CurrentUser.EmailAddress;
        }

        private bool busy;
        private string feedback;

        public string Feedback
        {
            get => feedback;
            set => SetField(ref feedback, value);
        }

        public bool Busy
        {
            get => busy;
            set => SetField(ref busy, value);
        }

        public string Username { get; }
        public string Email { get; }

        public async Task Submit()
        {
            // Submit does nothing while a send is running, when the feedback type is zero or
            // below, or when the text is null or empty.
            if (!Busy && userFeedbackType > 0 && !string.IsNullOrEmpty(Feedback))
            {
                Busy = true;
                try
                {
                    await WelteRoClient.Instance.PostGetSingle<UserFeedback, UserFeedback>(
                        "UserFeedbacks",
                        new UserFeedback
                        {
                            UserFeedbackType = userFeedbackType,
                            EmailAddress = Email,
                            Feedback = Feedback
                        });
                    // The text is cleared only after the post succeeds, so a failed send keeps it
                    // for another try.
                    Feedback = null;
                    Toast.ShortAlert(AppResources.FeedbackSent);
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                    Toast.ShortAlert(AppResources.ErrorSendingFeedback);
                }
                finally
                {
                    // Busy is reset in finally so that a failed send does not leave the form
                    // locked.
                    Busy = false;
                }
            }
        }
    }
}
