/*
 * Drives the signed-in app through its Help options and checks what each one does, starting from
 * the fleet data the tests load and edit. A test takes the fleet JSON and may rewrite one menu
 * item through MenuItem. It then starts a signed-in harness with that data and reaches the help
 * options through OpenHelp before tapping an entry. Screens are text dumps returned by Do and
 * WaitFor, so every check is a substring match, and what the server received is read back from
 * Store.Data. The lost-network test switches the harness's network rather than editing data.
 */
using System.Linq;
using System.Text.Json.Nodes;
using FleetApi;
using Xunit;

namespace App.Tests
{
    /// <summary>The help options from the server's custom menu items, contact us, feedback and the lost-network alert.</summary>
    public class HelpTests
    {
        /// <summary>
        /// Finds the first user's group menu item with this id. Single throws if the id is missing
        /// or appears twice, so a wrong id fails here rather than quietly editing nothing. The
        /// returned object belongs to data, so writing to it changes what SignedIn later
        /// serialises.
        /// </summary>
        static JsonObject MenuItem(JsonObject data, string id) =>
            data["users"][0]["userGroup"]["menuItems"].AsArray().Single(i => (string)i["id"] == id).AsObject();

        /// <summary>
        /// Waits for Help after opening the menu and for Contact us after tapping it, because each
        /// appears asynchronously and a tap on text not yet shown would miss.
        /// </summary>
        static void OpenHelp(AppHarness app)
        {
            app.Do("menu");
            app.WaitFor("Help");
            app.Do("tap Help");
            app.WaitFor("Contact us");
        }

        [Fact]
        public void AHelpLinkReachesTheBrowser()
        {
            var data = TestData.Fleet();
            // The link is set before SignedIn serialises the data; a change made after that would
            // not reach the app.
            MenuItem(data, "mi-ex-app-faq")["link"] = "https://help.example.org/questions";
            using (var app = TestData.SignedIn(data))
            {
                OpenHelp(app);

                var screen = app.Do("tap FAQ");

                // The tap leaves the help options page in place, and the link handed to the
                // browser shows up as a line of the screen dump.
                Assert.Contains("[HelpOptionsPage]", screen);
                Assert.Contains("browser https://help.example.org/questions", screen);
            }
        }

        [Fact]
        public void ContactUsDialsTheNumberItShows()
        {
            var data = TestData.Fleet();
            // The number is checked twice, as shown on the contact page and as dialled, so any
            // difference between the two fails the test.
            MenuItem(data, "mi-ex-contact-us")["details"]["phoneNumber"] = "+27 11 444 0199";
            using (var app = TestData.SignedIn(data))
            {
                OpenHelp(app);

                var screen = app.Do("tap Contact us");
                Assert.Contains("[ContactUsPage]", screen);
                Assert.Contains("Label: +27 11 444 0199", screen);

                screen = app.Do("tap Phone");
                Assert.Contains("dial +27 11 444 0199", screen);
            }
        }

        [Fact]
        public void FeedbackReachesTheServerWithItsType()
        {
            using (var app = TestData.SignedIn())
            {
                OpenHelp(app);
                var screen = app.Do("tap Report app failure");
                Assert.Contains("[FeedbackPage]", screen);
                // The feedback page arrives already filled with the signed-in user's email
                // address.
                Assert.Contains("Entry: \"manager@example.com\"", screen);

                // No text: the view model sends nothing.
                screen = app.Do("tap Submit");
                // No toast and no stored feedback together show that an empty description never
                // reached the server.
                Assert.DoesNotContain("toast:", screen);
                Assert.Empty(Store.Data.UserFeedbacks);

                app.Do("type Description = The map stays grey");
                screen = app.Do("tap Submit");

                Assert.Contains("toast: Feedback sent.", screen);
                // After a successful send the description editor is cleared.
                Assert.Contains("Editor: \"\"", screen);
                var sent = Assert.Single(Store.Data.UserFeedbacks);
                // Report app failure reaches the server as feedback type 2, along with the
                // prefilled address and the typed text.
                Assert.Equal(2, sent.GetProperty("feedbackType_Id").GetInt32());
                Assert.Equal("manager@example.com", sent.GetProperty("emailAddress").GetString());
                Assert.Equal("The map stays grey", sent.GetProperty("feedback").GetString());
            }
        }

        [Fact]
        public void TheLostNetworkAlertRepeatsUntilTheNetworkIsBack()
        {
            using (var app = TestData.SignedIn())
            {
                const string alert = "alert: Alert | Network connection has been lost.";

                // Each Retry while offline brings the same alert back; only after network on does
                // Retry let the app go on to its Trips screen.
                Assert.Contains(alert, app.Do("network off"));
                Assert.Contains(alert, app.Do("answer Retry"));

                app.Do("network on");
                var screen = app.Do("answer Retry");

                Assert.DoesNotContain(alert, screen);
                Assert.Contains("Trips", screen);
            }
        }
    }
}
