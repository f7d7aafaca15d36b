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
                Assert.DoesNotContain("app crashed", screen);
                Assert.Contains("Entry", screen);
            }
        }
    }
}
