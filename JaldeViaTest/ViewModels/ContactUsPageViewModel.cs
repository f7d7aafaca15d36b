/*
 * Backs the contact page with a title and bindable contact details. Its two commands hand
 * ContactDetails.Email to the device mail composer and ContactDetails.PhoneNumber to the phone
 * dialer. Both commands read ContactDetails when they run, so it has to be set before either is
 * invoked. Exceptions from either device call are turned into SetError calls instead of being
 * thrown.
 */
using JaldeVia.Test.Models;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using static JaldeVia.Test.Resources.AppResources;

namespace JaldeVia.Test.ViewModels
{
    public class ContactUsPageViewModel : ViewModelBase
    {
        string pageTitle;
        ContactDetails contactDetails;

        public ContactUsPageViewModel()
        {
            // The title comes from the localized ContactUs resource string, which is imported
            // through the static using.
            PageTitle = ContactUs;
        }

        public string PageTitle
        {
            get { return pageTitle; }
            private set { SetField(ref pageTitle, value); }
        }

        /// <summary>
        /// Public setter with change notification, so the details can be assigned after
        /// construction and bindings will refresh.
        /// </summary>
        public ContactDetails ContactDetails
        {
            get
            {
                return contactDetails;
            }
            set
            {
                SetField(ref contactDetails, value);
            }
        }

        /// <summary>
        /// Expression-bodied property, so each read builds a new Command. The recipient list holds
        /// only the contact's email.
        /// </summary>
        public System.Windows.Input.ICommand OpenEmailApp =>
            new Command(async () =>
            {
                try
                {
                    // A device without a mail app, or a failed compose, is reported through
                    // SetError instead of leaving the command.
                    await Email.ComposeAsync(new EmailMessage
                    {
                        To = new System.Collections.Generic.List<string> { this.ContactDetails.Email }
                    });
                }
                catch (Exception ex)
                {
                    SetError($"{ERROR}:", ex);
                }
            });

        /// <summary>
        /// Synchronous command. Each of its catch clauses reports the failure with the same message
        /// and passes the exception to SetError.
        /// </summary>
        public System.Windows.Input.ICommand OpenPhoneDial =>
            new Command(() =>
            {
                try
                {
                    PhoneDialer.Open(this.ContactDetails.PhoneNumber);
                }
                catch (ArgumentNullException ex)
                {
                    SetError($"{ErrorMesssageFailedToUpdateActiveTrackingPositionsAndTail}:", ex);
                }
                catch (FeatureNotSupportedException ex)
                {
                    SetError($"{ErrorMesssageFailedToUpdateActiveTrackingPositionsAndTail}:", ex);
                }
                catch (Exception ex)
                {
                    SetError($"{ErrorMesssageFailedToUpdateActiveTrackingPositionsAndTail}:", ex);
                }
            });
    }
}
