/*
 * Drives a signed-in app over the TestData fleet into the trips, alerts, exceptions and
 * notifications lists. It checks the page name in brackets and the plotted markers and lines. One
 * test first strips the coordinates from a single event, so that tapping it yields a message
 * instead of a map. Another reopens the trip labels to see what the server kept.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The facts page's lists and their maps: trips (map and labels), alerts, exceptions and
    /// unread notifications, driven as a user taps them.
    /// </summary>
    public class FactListsTests
    {
        [Fact]
        public void TripMapHoldsALineThroughItsEventsWithStartAndEndPins()
        {
            using (var app = TestData.SignedIn())
            {
                app.Do("tap Trips");
                // The trip row is found by its distance, so the test waits for it before tapping;
                // a tap on a list that is still loading would find no row.
                app.WaitFor("57.8 km");
                app.Do("tap 57.8 km");
                var screen = app.WaitFor("icon finish");

                // Trip 101: five events from the depot to Woodstock, drawn as one line.
                Assert.Contains("[TripsFactMapPage]", screen);
                // Five points, one per event of the trip, from the first event's position to the
                // last.
                Assert.Contains("line 5 points -33.9249,18.4241 .. -33.935,18.475", screen);
                Assert.Contains("@-33.9249,18.4241 icon start+", screen);
                Assert.Contains("@-33.935,18.475 icon finish+", screen);
            }
        }

        [Fact]
        public void SettingALabelReachesTheServer()
        {
            using (var app = TestData.SignedIn())
            {
                app.Do("tap Trips");
                app.WaitFor("57.8 km");
                app.Do("tap 57.8 km");
                app.Do("tap Labels");
                app.WaitFor("Maintenance");
                // Private is switched on, and back leaves the labels page before the trip is
                // opened again.
                app.Do("toggle Private");
                app.Do("back");

                // Opened anew, the trip's labels come from the server again.
                app.Do("tap 57.8 km");
                app.Do("tap Labels");
                var screen = app.WaitFor("Maintenance");
                // Business and Client visit were already on in the data, Private is on from the
                // toggle, and Maintenance stays off.
                Assert.Equal(new[] { "Business on", "Private on", "Client visit on", "Maintenance off" }, Switches(screen));
            }
        }

        [Fact]
        public void AlertMapHoldsItsPin()
        {
            using (var app = TestData.SignedIn())
            {
                app.Do("tap Alerts");
                app.WaitFor("Speeding");
                app.Do("tap Truck 01");
                // Waiting for the alert icon ensures the map has plotted the pin before the marker
                // text is asserted.
                var screen = app.WaitFor("icon alerta96");

                Assert.Contains("[AlertsFactMapPage]", screen);
                Assert.Contains("marker 1: Speeding @-33.895,18.51 icon alerta96", screen);
            }
        }

        [Fact]
        public void ExceptionWithoutALocationGivesTheMessage()
        {
            var data = TestData.Fleet();
            // Single throws unless the data holds exactly one event with id 1038.
            var cornering = data["events"].AsArray().Single(e => (int)e["id"] == 1038).AsObject();
            // Both coordinates are removed, so the exception has no location and the list shows
            // the message instead of opening a map.
            cornering.Remove("latitude");
            cornering.Remove("longitude");
            using (var app = TestData.SignedIn(data))
            {
                app.Do("tap Exceptions");
                app.WaitFor("Car 04");
                var screen = app.Do("tap Car 04");

                Assert.Contains("[ExceptionsFactListPage]", screen);
                Assert.Contains("alert: The exception has no location data.", screen);
            }
        }

        [Fact]
        public void NotificationDetailOpensTheVehiclesFacts()
        {
            using (var app = TestData.SignedIn())
            {
                app.Do("tap Unread notifications");
                app.WaitFor("Truck 02 entered Main depot");
                app.Do("tap Truck 02 entered Main depot");
                app.WaitFor("Main depot");
                app.Do("tap Show facts");
                var screen = app.WaitFor("Facts for Truck 02");

                // The detail's Show facts opens the facts page of the notification's vehicle,
                // which lists Unit controller.
                Assert.Contains("[VehicleGroupFactsPage]", screen);
                Assert.Contains("Unit controller", screen);
            }
        }

        /// <summary>Each label on the screen with its switch, e.g. "Business on".</summary>
        static string[] Switches(string screen)
        {
            // Lines are trimmed so the "Label: " and "Switch: " prefixes match despite
            // indentation.
            var lines = screen.Split('\n').Select(l => l.Trim()).ToList();
            // Each "Switch: " line must directly follow its "Label: " line. "Label: Business" then
            // "Switch: on" gives "Business on".
            return lines.Select((l, i) => l.StartsWith("Switch: ") ? lines[i - 1].Substring("Label: ".Length) + " " + l.Substring("Switch: ".Length) : null)
                        .Where(s => s != null).ToArray();
        }
    }
}
