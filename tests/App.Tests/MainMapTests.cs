/*
 * Checks the main map, which gathers what other pages pin to it. The tests cover a pinned trip
 * that comes back after a restart, removing selected items from the map's list, and the slide
 * menu's alerts switch. OpenMainMap reaches the map from the menu and returns the screen once a
 * given text is drawn, so each caller passes the marker or line it expects. The list has a picker
 * of kinds with counts, and the tests read those counts and the numbered entries from the
 * harness's text dump.
 */
using Xunit;

namespace App.Tests
{
    /// <summary>Pinning to the main map, its list's selection and removal, and the map's slide menu.</summary>
    public class MainMapTests
    {
        /// <summary>
        /// Returns the screen WaitFor produced, so the caller can check the drawn map without
        /// another Do.
        /// </summary>
        static string OpenMainMap(AppHarness app, string waitFor)
        {
            app.Do("menu");
            app.Do("tap Main map");
            return app.WaitFor(waitFor);
        }

        [Fact]
        public void APinnedTripIsOnTheMainMapAfterARestart()
        {
            using (var app = TestData.SignedIn())
            {
                app.Do("tap Trips");
                app.WaitFor("Truck 01 |");
                // Taps the list's first trip and waits for its four-point line before opening the
                // settings.
                app.Do("tap 1");
                app.WaitFor("line 4 points");
                app.Do("tap Settings");
                var screen = app.Do("tap Pin to main map");
                Assert.Contains("toast: Pinned to main map.", screen);

                screen = OpenMainMap(app, "line 4 points -33.9249,18.4241 .. -33.88,18.55");
                Assert.Contains("[MainMapMapPage]", screen);
                Assert.Contains("finish+'", screen);

                // After Restart the saved session skips the login page. The pin has to come back
                // from saved state, with both its start and finish markers drawn.
                app.Restart();
                app.WaitFor("Trips");
                screen = OpenMainMap(app, "line 4 points -33.9249,18.4241 .. -33.88,18.55");
                Assert.Contains("start+'", screen);
                Assert.Contains("finish+'", screen);
                screen = app.Do("tap List");
                // The picker counts exactly one trip, numbered 1 in the list.
                Assert.Contains("Picker: Trips (1)", screen);
                Assert.Contains("1. Truck 01 |", screen);
            }
        }

        [Fact]
        public void RemovingSelectedItemsUpdatesTheCountsAndTheMap()
        {
            using (var app = TestData.SignedIn())
            {
                app.Do("tap Driving");
                app.WaitFor("Truck 01 @");
                app.Do("tap Settings");
                // Pinning from the Driving map pins its vehicles; the main map is opened once
                // Truck 02's marker shows.
                Assert.Contains("toast: Pinned to main map.", app.Do("tap Pin to main map"));
                OpenMainMap(app, "Truck 02 @");
                app.Do("tap List");
                app.Do("pick Trips = Vehicles (4)");
                // The hand image is tapped before Select all and Select none are used.
                app.Do("tap hand64.png");

                var screen = app.Do("tap Select all");
                Assert.Contains("[Remove selected]", screen);
                screen = app.Do("tap Select none");
                // Remove selected is shown only while something is selected.
                Assert.DoesNotContain("[Remove selected]", screen);
                app.Do("tap Select all");
                // After Select all, tapping Car 04 deselects it, so it is the one vehicle left
                // after the removal.
                app.Do("tap Car 04");
                screen = app.Do("tap Remove selected");

                Assert.Contains("toast: Elements removed.", screen);
                // Of the four vehicles only Car 04 remains, so its count reads 1 while the other
                // kinds stay at 0.
                Assert.Contains("Picker: Vehicles (1)  {Trips (0) | Vehicles (1) | Exceptions (0) | Alerts (0) | Places (0)}", screen);
                Assert.Contains("1. Car 04 |", screen);
                Assert.DoesNotContain("Truck 01 |", screen);
                screen = app.Do("tap Map");
                Assert.Contains("Car 04 @-33.923,18.487", screen);
                // The removed vehicles lose their markers, and no cluster icon remains on the map.
                foreach (var gone in new[] { "Truck 01 @", "Truck 02 @", "Van 03 @", "icon m1" })
                    Assert.DoesNotContain(gone, screen);
            }
        }

        [Fact]
        public void TheSlideMenusAlertsSwitchAddsAndTakesAwayTheTripsAlerts()
        {
            using (var app = TestData.SignedIn())
            {
                app.Do("tap Trips");
                app.WaitFor("Truck 01 |");
                // Truck 01's 90-minute trip, with a speeding alert on the way.
                app.Do("tap 1:30:00");
                app.WaitFor("line 5 points");
                var screen = app.Do("tap Settings");
                // Alert icons are absent until the switch is turned on.
                Assert.DoesNotContain("alerta96", screen);

                screen = app.Do("toggle Show alerts");
                Assert.Contains("toast: Alerts shown", screen);
                Assert.Contains("Speeding @-33.895,18.51 icon alerta96+'Speeding'", screen);

                screen = app.Do("toggle Show alerts");
                Assert.Contains("toast: Alerts hidden", screen);
                Assert.DoesNotContain("alerta96", screen);
                // Hiding the alerts leaves the trip's five-point line in place.
                Assert.Contains("line 5 points", screen);
            }
        }
    }
}
