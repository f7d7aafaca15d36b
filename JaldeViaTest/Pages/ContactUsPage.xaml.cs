/*
 * Code-behind for a contact page where both constructors share one view model as binding context,
 * the second also fills its ContactDetails from JSON, and the tap handlers forward to the view
 * model's commands.
 */
using System;
using System.CodeDom.Compiler;
using Newtonsoft.Json;
using JaldeVia.Test.ViewModels;
using JaldeVia.Test.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsPage : ContentPage
	{
        private ContactUsPageViewModel viewModel;

		public ContactUsPage ()
		{
			InitializeComponent ();
            viewModel = new ContactUsPageViewModel();
            BindingContext = viewModel;
        }

        public ContactUsPage(object details) 
            : this()
        {
            // details.ToString() must give JSON text for ContactDetails, and a null details throws
            // here.
            viewModel.ContactDetails = JsonConvert.DeserializeObject<ContactDetails> (details.ToString());
		}

        private void OnEmail_Tapped(object sender, EventArgs e)
        {
            // The command is run with a null parameter.
            viewModel.OpenEmailApp.Execute(null);
        }

        private void OnPhone_Tapped(object sender, EventArgs e)
        {
                viewModel.OpenPhoneDial.Execute(null);
        }
    }
}
