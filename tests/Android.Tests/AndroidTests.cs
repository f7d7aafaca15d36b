/*
 * Signs in to a one-vehicle fleet through the app harness and checks the screen text. Opening the
 * truck's trip plots start, heading and finish markers and a three-point line. Pressing back on
 * the main menu asks for confirmation first, and the app closes only on Yes. Each test builds its
 * own harness through LoggedIn. The harness is disposed at the end of its using block, which quits
 * the app and stops the server.
 */
using System.Text.Json.Nodes;
using App.Tests;
using Xunit;

namespace Android.Tests
{
    /// <summary>
    /// The Android head on the Android stand-in: the map renderer attached to a map page and what it
    /// puts on the native map, and the back button on the main menu.
    /// </summary>
    public class AndroidTests
    {
        // One user whose group holds one truck with one trip of three positions, an hour before now.
        const string Data = @"{
 ""anchorUtc"": ""2026-01-10T12:00:00Z"",
 ""eventTypes"": {""c8ee5137-9a4b-4192-b7fc-c15970c0ee22"": ""Trip Startup"", ""552529b5-f1a0-4588-921d-a9e56209e06d"": ""Trip Shutdown"", ""10000000-0000-4000-8000-000000000001"": ""Periodic Position""},
 ""users"": [{
   ""id"": ""0d000000-0000-4000-8000-000000000001"", ""description"": ""Dispatcher"", ""username"": ""ann"", ""password"": ""secret1"",
   ""utcOffset"": 0, ""language_Code"": ""en-US"",
   ""unitOfMeasureDistance_Id"": ""0e000000-0000-4000-8000-000000000001"", ""unitOfMeasureFluid_Id"": ""0e000000-0000-4000-8000-000000000002"",
   ""language"": {""code"": ""en-US"", ""description"": ""English"", ""rightToLeft"": false},
   ""unitOfMeasureDistance"": {""id"": ""0e000000-0000-4000-8000-000000000001"", ""description"": ""Kilometres"", ""abbreviation"": ""km"", ""factor"": 1, ""speedDescription"": ""Kilometres per hour"", ""speedAbbreviation"": ""km/h""},
   ""unitOfMeasureFluid"": {""id"": ""0e000000-0000-4000-8000-000000000002"", ""description"": ""Litres"", ""abbreviation"": ""l"", ""factor"": 1},
   ""userGroup"": {""id"": ""0a000000-0000-4000-8000-000000000001"", ""description"": ""Depot""}
 }],
 ""vehicleGroups"": [{""id"": ""0a000000-0000-4000-8000-000000000001"", ""description"": ""All vehicles"", ""isAll"": true, ""userGroup_Id"": ""0a000000-0000-4000-8000-000000000001""}],
 ""vehicles"": [{""id"": ""0c000000-0000-4000-8000-000000000001"", ""description"": ""Truck 7"", ""registration"": ""CA 777"", ""ignitionOn"": false,
   ""vehicleGroupIds"": [""0a000000-0000-4000-8000-000000000001""]}],
 ""trips"": [{""id"": 1, ""vehicle_Id"": ""0c000000-0000-4000-8000-000000000001"", ""startUtcTimestamp"": ""2026-01-10T11:00:00Z"", ""endUtcTimestamp"": ""2026-01-10T11:20:00Z"", ""distance"": 12.5}],
 ""events"": [
  {""id"": 11, ""vehicle_Id"": ""0c000000-0000-4000-8000-000000000001"", ""utcTimestamp"": ""2026-01-10T11:00:00Z"", ""latitude"": -33.92, ""longitude"": 18.42, ""speed"": 0, ""direction"": 90, ""eventType_Id"": ""c8ee5137-9a4b-4192-b7fc-c15970c0ee22"", ""locationDescription"": ""Depot""},
  {""id"": 12, ""vehicle_Id"": ""0c000000-0000-4000-8000-000000000001"", ""utcTimestamp"": ""2026-01-10T11:10:00Z"", ""latitude"": -33.90, ""longitude"": 18.48, ""speed"": 60, ""direction"": 90, ""eventType_Id"": ""10000000-0000-4000-8000-000000000001"", ""locationDescription"": ""Main road""},
  {""id"": 13, ""vehicle_Id"": ""0c000000-0000-4000-8000-000000000001"", ""utcTimestamp"": ""2026-01-10T11:20:00Z"", ""latitude"": -33.88, ""longitude"": 18.55, ""speed"": 0, ""direction"": 45, ""eventType_Id"": ""552529b5-f1a0-4588-921d-a9e56209e06d"", ""locationDescription"": ""Yard""}
 ]
}";

        /// <summary>
        /// Parses Data again on every call, so a test that edits its JsonObject cannot change what
        /// another test sees. It then signs in with the first user's credentials from Data.
        /// </summary>
        static AppHarness LoggedIn() => TestData.SignedIn(JsonNode.Parse(Data).AsObject(), "ann", "secret1");

        [Fact]
        public void TripMapPageGetsTheMapRendererWhichPutsThePlottedTripOnTheNativeMap()
        {
            // Disposing the harness quits the app, stops the server and deletes the temporary
            // folder, even when an assertion fails.
            using (var app = LoggedIn())
            {
                // Opens the trips list and refreshes it before tapping the truck, so the row for
                // the single trip is on screen to be tapped.
                app.Do("tap Trips");
                app.Do("refresh");
                app.Do("tap Truck 7");
                // WaitFor polls until the line text appears and asserts that it did. The line is
                // the last thing this test checks, so the markers are asserted on the same screen.
                var screen = app.WaitFor("line 3 points");

                // Only CustomMapRenderer puts markers on the native map, once the map was ready and
                // ObjectPlotter plotted: start, heading and finish markers, and the trip line.
                Assert.Contains("icon start", screen);
                // The 090 matches the 90-degree direction of the periodic position in Data.
                Assert.Contains("icon event090", screen);
                Assert.Contains("icon finish", screen);
                // The endpoints are the first and last event positions in Data, and the count of 3
                // is one point per event of the trip.
                Assert.Contains("line 3 points -33.92,18.42 .. -33.88,18.55", screen);
                // Screen text is checked for a crash report because a renderer failure may still
                // leave the other texts readable.
                Assert.DoesNotContain("app crashed", screen);
            }
        }

        [Fact]
        public void BackOnTheMainMenuAsksToExitAndExitsOnYes()
        {
            using (var app = LoggedIn())
            {
                var screen = app.Do("back");
                // On the main menu, back does not leave at once; it raises a confirmation alert.
                Assert.Contains("alert: Confirmation | Do you want to exit the application?", screen);

                // No dismisses the alert and stays on the main menu, so the Trips entry is still
                // shown.
                screen = app.Do("answer No");
                Assert.DoesNotContain("alert:", screen);
                Assert.Contains("Trips", screen);

                // The first alert was dismissed, so back must be pressed again to raise a new one
                // before Yes can close the app.
                app.Do("back");
                screen = app.Do("answer Yes");
                Assert.Contains("(the app has closed)", screen);
            }
        }
    }
}
