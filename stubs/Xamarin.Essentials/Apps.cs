// Stand-in for Xamarin.Essentials (the served 1.8.1 throws for every device call): MainThread on the
// Forms UI thread, and Browser, Launcher, Email and PhoneDialer, which hand their request to the
// device through Platform.HandOff.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static Task InvokeOnMainThreadAsync(Action action) => Device.InvokeOnMainThreadAsync(action);
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred
    }

    public static class Browser
    {
        public static Task<bool> OpenAsync(Uri uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            // The launch mode is never read and the task always gives true, unlike
            // Xamarin.Essentials, where SystemPreferred opens the page in an in-app browser view
            // rather than a separate browser app.
            Platform.Send($"browser {uri.AbsoluteUri}");
            return Task.FromResult(true);
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Platform.Send($"open {uri.OriginalString}");
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            message = message ?? new EmailMessage();
            Platform.Send($"email to={string.Join(",", message.To ?? new List<string>())} subject={message.Subject} body={message.Body}");
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            Platform.Send($"dial {number}");
        }
    }
}
