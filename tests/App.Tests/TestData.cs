using System;
using System.IO;
using System.Text.Json.Nodes;

namespace App.Tests
{
    /// <summary>
    /// The fleet the job tests start the API stand-in with: fleet-data.json, the tests' own copy
    /// (users manager/manager1 with the unit-control features and viewer/viewer1 without). A test
    /// changes what it needs in the returned object before it starts the app.
    /// </summary>
    public static class TestData
    {
        public static JsonObject Fleet() =>
            JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "fleet-data.json"))).AsObject();

        /// <summary>Starts the API stand-in and the app, and signs in as a user typing on the login page.</summary>
        public static AppHarness SignedIn(JsonObject data = null, string user = "manager", string password = "manager1")
        {
            var app = new AppHarness((data ?? Fleet()).ToJsonString());
            app.Start();
            app.Do("type UserNameEntry = " + user);
            app.Do("type PasswordEntry = " + password);
            app.Do("tap Log in");
            app.WaitFor("Trips");
            return app;
        }
    }
}
