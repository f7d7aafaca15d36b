using Xunit;

namespace App.Tests
{
    public class LaunchTests
    {
        [Fact]
        public void LaunchingReachesTheFirstPage()
        {
            using (var app = new AppHarness("{}"))
            {
                var screen = app.Start();

                // Nothing saved: after the splash, the login page asks for the user name and password.
                Assert.Contains("[LoginPage]", screen);
                Assert.Contains("Entry #UserNameEntry", screen);
                Assert.Contains("Entry #PasswordEntry", screen);
                Assert.DoesNotContain("app crashed", screen);
            }
        }
    }
}
