/*
 * Feedback page code-behind that creates a view model for the given feedback type, makes it the
 * page's binding context, and passes submit events on to it.
 */
using WelteRo.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackPage : ContentPage
    {
        private readonly FeedbackPageViewModel viewModel;

        public FeedbackPage(UserFeedbackType userFeedbackType)
        {
            InitializeComponent();
            viewModel = new FeedbackPageViewModel(userFeedbackType);
            BindingContext = viewModel;
        }

        private void OnSubmit(object sender, EventArgs e)
        {
            // Submission is left entirely to the view model.
            viewModel.Submit();
        }
    }
}
