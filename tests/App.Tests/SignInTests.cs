/*
 * Covers signing in, the saved session across restarts, the main menu themed by the server, and
 * logging out, all through the harness's text screens. Most tests start already signed in as
 * manager through TestData.SignedIn. The password test builds its own harness so it can type
 * incomplete and wrong input on the login page. The menu's bar colour comes from the server's
 * data, and one test stops the server to check that the menu still opens, with Help no longer
 * among its entries.
 */
using Xunit;

namespace App.Tests
{
    /// <summary>Sign in, the saved session, the main menu with the server's theme, and log out.</summary>
    public class SignInTests
    {
        [Fact]
        public void SigningInOpensTheMenuWithTheUsersThemeAndDefaultGroup()
        {
            using (var app = TestData.SignedIn())
            {
                // The first detail page: facts of the user's default group, under the theme's bar colour.
                Assert.Contains("== Facts for All vehicles ==  (bar #9A8C7A)", app.Screen);

                var menu = app.Do("menu");
                Assert.Contains("== menu == {#9A8C7A}", menu);
                // The menu header shows an image, which the harness reports as a 4x4 PNG.
                Assert.Contains("Image: png 4x4", menu);
                Assert.Contains("Fleet Manager", menu);
                Assert.Contains("v 1.0 (1)", menu);
                Assert.Contains("1. Vehicle facts\n  2. Statistics\n  3. Vehicles\n  4. Places\n  5. Main map\n  6. Help\n  7. Log out", menu);
            }
        }

        [Fact]
        public void TheMenuKeepsItsEntriesWhenTheServerCannotBeReached()
        {
            using (var app = TestData.SignedIn())
            {
                // With the server stopped the menu still opens without crashing. The Help entry is
                // gone and Log out moves up to 6.
                app.StopServer();

                var menu = app.Do("menu");
                Assert.DoesNotContain("app crashed", menu);
                Assert.Contains("1. Vehicle facts\n  2. Statistics\n  3. Vehicles\n  4. Places\n  5. Main map\n  6. Log out", menu);
            }
        }

        [Fact]
        public void AMissingOrWrongPasswordShowsTheErrorOnTheLoginPage()
        {
            // Built directly rather than through SignedIn, which would log in; Start leaves the
            // app on the login page.
            using (var app = new AppHarness(TestData.Fleet().ToJsonString()))
            {
                app.Start();
                app.Do("type UserNameEntry = manager");
                // A missing password gets its own message, separate from the one for a wrong
                // password.
                Assert.Contains("Enter user name and password.", app.Do("tap Log in"));

                app.Do("type PasswordEntry = manager2");
                var screen = app.Do("tap Log in");
                // A wrong password keeps the user on the login page with the typed user name still
                // in place.
                Assert.Contains("Error getting token. Check your user name and password.", screen);
                Assert.Contains("[LoginPage]", screen);
                Assert.Contains("Entry #UserNameEntry (User name): \"manager\"", screen);
            }
        }

        [Fact]
        public void ARestartWithASavedSessionSkipsTheLoginPage()
        {
            using (var app = TestData.SignedIn())
            {
                // Restart returns the first screen, which with a saved session is the group facts
                // page under the same theme colour.
                var screen = app.Restart();

                Assert.DoesNotContain("[LoginPage]", screen);
                Assert.Contains("== Facts for All vehicles ==  (bar #9A8C7A)", screen);
                Assert.Contains("Fleet Manager", app.Do("menu"));
            }
        }

        [Fact]
        public void LoggingOutReturnsToTheLoginPageAndARestartStaysThere()
        {
            using (var app = TestData.SignedIn())
            {
                app.Do("menu");
                var alert = app.Do("tap Log out");
                Assert.Contains("alert: Are you sure you want to log out? Logging out will clear the main map.", alert);
                // Answering No keeps the user signed in, on the group facts page.
                Assert.Contains("[VehicleGroupFactsPage]", app.Do("answer No"));

                app.Do("menu");
                app.Do("tap Log out");
                app.Do("answer Yes");
                // Logging out first lets the token-saving loop end its one-second pause.
                app.WaitFor("[LoginPage]");

                // After logging out, a restart lands on the login page with an empty password
                // field.
                var screen = app.Restart();
                Assert.Contains("[LoginPage]", screen);
                Assert.Contains("Entry #PasswordEntry (Password) hidden: \"\"", screen);
            }
        }
    }
}
