/*
 * Checks how the Driving map turns a group's last known positions into markers, follows changes to
 * them, draws a trail, and plots a place group's places. Tests start a signed-in harness and open
 * the Driving map; OpenDriving waits until Truck 01's marker is drawn. Markers, lines, circles and
 * polygons are then read from the harness's text dump of the map. The moved-marker test edits the
 * same data object after sign-in, hands it over with SetData, and waits for the app's update cycle
 * to redraw. Expected coordinates and icon strings come from the tests' fleet data.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace App.Tests
{
    /// <summary>Live vehicle positions of a group on the Driving map, their update cycle and trail, and a place group's places on the map.</summary>
    public class LivePositionsTests
    {
        /// <summary>
        /// Truck 01's vehicle id in the fleet data, used to pick out its last known position.
        /// </summary>
        const string Truck01 = "0c000000-0000-4000-8000-000000000001";

        static void OpenDriving(AppHarness app)
        {
            app.Do("tap Driving");
            // Waiting for the marker rather than the page makes sure the positions have loaded
            // before a test taps List or Settings.
            app.WaitFor("Truck 01 @");
        }

        [Fact]
        public void AGroupsPositionsBecomeMarkers()
        {
            using (var app = TestData.SignedIn())
            {
                app.Do("tap Driving");
                var screen = app.WaitFor("Truck 01 @");

                Assert.Contains("[DrivingFactMapPage]", screen);
                // Ignition on, a position ten minutes old; ignition off, an hour and a half old.
                Assert.Contains("Truck 01 @-33.88,18.55 icon default2+'Truck 01'+key2green32+blackcircle24", screen);
                Assert.Contains("Truck 02 @-33.9245,18.4245 icon default2+'Truck 02'+key2red32+clockorange32+blackcircle24", screen);
                // Van 03 and Car 04 stand 400 m apart at the warehouse: one cluster of two.
                Assert.Contains("icon m1+'2'", screen);
                // Clustered vehicles get no marker of their own, so Van 03's label never appears.
                Assert.DoesNotContain("Van 03 @", screen);
            }
        }

        [Fact]
        public void AMovedVehiclesMarkerMovesAfterAnUpdateCycle()
        {
            var data = TestData.Fleet();
            using (var app = TestData.SignedIn(data))
            {
                OpenDriving(app);
                app.Do("tap List");
                var screen = app.Do("tap Truck 01");
                Assert.Contains("callout: Truck 01 | Vehicle: Truck 01 | Registration: CA 123-456", screen);

                // Single picks Truck 01's entry among the last known positions. The edits go into
                // the data object the app started with, so they only reach the app once SetData
                // passes the new JSON.
                var position = data["lastKnownPositions"].AsArray().Single(p => (string)p["vehicle_Id"] == Truck01);
                position["latitude"] = -33.87;
                position["longitude"] = 18.6;
                position["utcTimestamp"] = "2026-01-10T11:58:00Z";
                position["locationDescription"] = "N1, Milnerton";
                app.SetData(data.ToJsonString());

                // WaitFor polls until an update cycle has moved the marker. The old coordinates
                // must then be gone rather than left behind as a second marker.
                screen = app.WaitFor("Truck 01 @-33.87,18.6");
                Assert.DoesNotContain("@-33.88,18.55", screen);
                // The open callout is refreshed as well, now showing the last event and the new
                // location description.
                Assert.Contains("callout: Truck 01 | Vehicle: Truck 01 | Registration: CA 123-456 | Last event: Periodic Position", screen);
                Assert.Contains("Location: N1, Milnerton", screen);
            }
        }

        [Fact]
        public void TheTrailAddsALine()
        {
            using (var app = TestData.SignedIn())
            {
                OpenDriving(app);
                var screen = app.Do("tap Settings");
                Assert.Contains("Switch: off", screen);
                // " points " only appears in a line's dump, so its absence means no trail is drawn
                // yet.
                Assert.DoesNotContain(" points ", screen);

                app.Do("toggle Show trail");
                // Truck 01's events of the 30 minutes up to its last position, start to finish.
                screen = app.WaitFor("line 4 points -33.9249,18.4241 .. -33.88,18.55");
                // Along with the line, the trail brings a finish marker.
                Assert.Contains("finish+'", screen);

                screen = app.Do("toggle Show trail");
                Assert.Contains("toast: Trail hidden", screen);
                // Hiding the trail removes both the line and its finish marker.
                Assert.DoesNotContain(" points ", screen);
                Assert.DoesNotContain("finish+'", screen);
            }
        }

        [Fact]
        public void APlaceGroupsPlacesBecomeTheirCirclesAndPolygons()
        {
            using (var app = TestData.SignedIn())
            {
                app.Do("menu");
                app.Do("tap Places");
                app.WaitFor("All places");
                app.Do("tap All places");
                // Each step waits for the next page's text before tapping, since a tap on text not
                // yet shown would miss.
                app.WaitFor("Tap to proceed");
                app.Do("tap Tap to proceed");
                app.WaitFor("Plot places");
                app.Do("tap Plot places");
                var screen = app.WaitFor("polygon");

                Assert.Contains("[PlottedPlacesFactMapPage]", screen);
                // Points with their buffers, the warehouse polygon, the corridor's two segments.
                Assert.Contains("circle -33.9249,18.4241 r 500 m", screen);
                Assert.Contains("circle -33.905,18.435 r 300 m", screen);
                Assert.Contains("polygon 5 points -33.93,18.47 -33.93,18.48 -33.94,18.48 -33.94,18.47 -33.93,18.47", screen);
                // The corridor's segment polygons are matched by their first corner only.
                Assert.Contains("polygon 4 points -33.90916,18.44963", screen);
                Assert.Contains("polygon 4 points -33.87915,18.54963", screen);
                // Every place also gets a label marker next to its shape.
                foreach (var label in new[] { "Main depot @", "Warehouse @", "N1 corridor @", "Harbour @" })
                    Assert.Contains(label, screen);
            }
        }
    }
}
