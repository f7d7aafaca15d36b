/*
 * Drives the facts pages, finders, date ranges and statistics. Expected numbers are computed from
 * the same JSON the server is given, so the assertions follow TestData.Fleet as it changes.
 * Several tests add vehicle groups to exercise the 20-row paging and the search. One replaces the
 * data while the app runs through SetData. The statistics test drops the anchor and puts alerts at
 * fixed minutes from the current hour.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace App.Tests
{
    /// <summary>Facts, finders, date ranges and statistics, driven as a user does.</summary>
    public class FactsTests
    {
        /// <summary>
        /// Parses the data's ISO timestamps with the invariant culture, whatever the machine's
        /// culture.
        /// </summary>
        static DateTimeOffset Time(JsonNode value) => DateTimeOffset.Parse((string)value, CultureInfo.InvariantCulture);

        [Fact]
        public void GroupFactCountsEqualTheDataForTheRange()
        {
            var data = TestData.Fleet();
            // The stand-in moves every record by (now - anchor): the last 48 h end at the anchor,
            // and no record lies within half an hour of the range's start.
            var start = Time(data["anchorUtc"]).AddHours(-48);
            // A missing time is never in range, and the range's start itself is excluded.
            bool InRange(JsonNode time) => time != null && Time(time) > start;
            // Single throws unless exactly one group is named "Delivery trucks".
            var group = (string)data["vehicleGroups"].AsArray().Single(g => (string)g["description"] == "Delivery trucks")["id"];
            // The vehicles whose vehicleGroupIds list that group's id; every count below covers
            // only them.
            var vehicles = data["vehicles"].AsArray().Where(v => v["vehicleGroupIds"].AsArray().Any(id => (string)id == group)).Select(v => (string)v["id"]).ToList();
            // Event types whose names start with "Driver Behaviour" are the ones counted as
            // exceptions.
            var exceptionTypes = data["eventTypes"].AsObject().Where(t => ((string)t.Value).StartsWith("Driver Behaviour")).Select(t => t.Key).ToList();
            // Counts the rows of one data set that belong to the group's vehicles and satisfy the
            // predicate.
            int Count(string set, Func<JsonNode, bool> holds) => data[set].AsArray().Count(x => vehicles.Contains((string)x["vehicle_Id"]) && holds(x));
            // The latest in-range alert of the group. The name of its event type is what follows
            // "Last alert:".
            var lastAlert = data["alerts"].AsArray().Where(a => vehicles.Contains((string)a["vehicle_Id"]) && InRange(a["eventUtcTimestamp"])).OrderBy(a => Time(a["eventUtcTimestamp"])).Last();

            using (var app = TestData.SignedIn(data))
            {
                app.Do("tap Tap to change");
                app.Do("tap Delivery trucks");
                app.Do("tap Tap to proceed");
                // Replaces the default "Last 24h" choice with "Last 48h" to match start.
                app.Do("pick Last 24h = Last 48h");
                // Waits for the Statistics row as the sign that the facts list has loaded.
                var screen = app.WaitFor("Statistics | ( 4 )");

                Assert.Contains("== Facts for Delivery trucks ==", screen);
                Assert.Contains($"Trips | ( {Count("trips", t => InRange(t["endUtcTimestamp"]))} )", screen);
                Assert.Contains($"Alerts | ( {Count("alerts", a => InRange(a["eventUtcTimestamp"]))} ) | Last alert: {data["eventTypes"][(string)lastAlert["eventType_Id"]]}", screen);
                Assert.Contains($"Exceptions | ( {Count("events", e => exceptionTypes.Contains((string)e["eventType_Id"]) && InRange(e["utcTimestamp"]))} )", screen);
                Assert.Contains($"Driving | ( {Count("lastKnownPositions", p => InRange(p["utcTimestamp"]))} )", screen);
                // An entry-exit counts if it entered in range, is still open (no exit time), or
                // exited in range.
                Assert.Contains($"Place entry exits | ( {Count("geofenceEntryExits", x => InRange(x["entryUtcTimestamp"]) || x["exitUtcTimestamp"] == null || InRange(x["exitUtcTimestamp"]))} )", screen);
                // Last known positions are counted regardless of their time.
                Assert.Contains($"Last known positions | ( {Count("lastKnownPositions", p => true)} )", screen);
                Assert.Contains($"Unread notifications | ( {Count("notifications", n => n["readUtcTimestamp"] == null)} )", screen);
            }
        }

        [Fact]
        public void FinderSearchNarrowsTheListAndPagingFetchesTheNextPage()
        {
            var data = TestData.Fleet();
            // The D12 and D2 padding makes, for example, "Depot group 07", so the alphabetical
            // order matches the numbers.
            for (var i = 1; i <= 25; i++)
                data["vehicleGroups"].AsArray().Add(new JsonObject { ["id"] = $"0f000000-0000-4000-8000-{i:D12}", ["description"] = $"Depot group {i:D2}" });

            using (var app = TestData.SignedIn(data))
            {
                // The manager's 3 groups and 25 more: a page holds 20, the favourite and "all" first.
                var screen = app.Do("tap Tap to change");
                // The favourite and "all" take rows 1 and 2, so row n shows Depot group n−2, and
                // row 20 is group 18.
                Assert.Contains("20. Depot group 18", screen);
                Assert.DoesNotContain("21. ", screen);

                screen = app.Do("scroll");
                Assert.Contains("27. Depot group 25", screen);
                Assert.Contains("28. Vans and cars", screen);

                // "group 1" matches only groups 10 to 19: ten rows. "Depot group 01" does not
                // contain it, and neither does Delivery trucks.
                screen = app.Do("type Search vehicle groups = group 1");
                Assert.Contains("1. Depot group 10", screen);
                Assert.Contains("10. Depot group 19", screen);
                Assert.DoesNotContain("11. ", screen);
                Assert.DoesNotContain("Delivery trucks", screen);
            }
        }

        [Fact]
        public void PagingMovesOnWhenANewRowShiftsTheNextPage()
        {
            var data = TestData.Fleet();
            var groups = data["vehicleGroups"].AsArray();
            for (var i = 1; i <= 45; i++)
                groups.Add(new JsonObject { ["id"] = $"0f000000-0000-4000-8000-{i:D12}", ["description"] = $"Depot group {i:D2}" });

            using (var app = TestData.SignedIn(data))
            {
                // The first page again ends with row 20, group 18.
                Assert.Contains("20. Depot group 18", app.Do("tap Tap to change"));

                // A group made meanwhile sorts first: the next page starts with one row already shown.
                groups.Add(new JsonObject { ["id"] = "0f000000-0000-4000-8000-000000000000", ["description"] = "Depot group 00" });
                // SetData writes a temporary file and moves it over the data file, so the running
                // server answers from the new data.
                app.SetData(data.ToJsonString());
                // Row n still shows group n−2 (39 is group 37), so the row shifted onto the next
                // page is neither shown twice nor skipped.
                Assert.Contains("39. Depot group 37", app.Do("scroll"));

                var screen = app.Do("scroll");
                // The next scroll continues at 40 and reaches "Vans and cars" at 48.
                Assert.Contains("40. Depot group 38", screen);
                Assert.Contains("48. Vans and cars", screen);
            }
        }

        [Fact]
        public void VehicleSearchTextWithAnAmpersandFindsTheVehicle()
        {
            var data = TestData.Fleet();
            // An unescaped "&" would split the URL's query string, so this description checks that
            // the search text is escaped.
            data["vehicles"].AsArray().Single(v => (string)v["description"] == "Van 03")["description"] = "Tow & Haul 03";

            using (var app = TestData.SignedIn(data))
            {
                app.Do("tap Tap to change");
                app.Do("tap All vehicles");
                // The search text starts with the ampersand itself.
                var screen = app.Do("type Search vehicles = & Haul");

                Assert.Contains("1. Tow & Haul 03", screen);
                Assert.DoesNotContain("Truck 01", screen);
                // A failed request would show as a toast, so the search must run with no error.
                Assert.DoesNotContain("toast:", screen);
            }
        }

        [Fact]
        public void VehicleFactsIncludeUnitControllerOnlyWithTheFeatures()
        {
            // Starts a fresh signed-in app on each call and disposes it before returning the facts
            // screen.
            static string VehicleFacts(JsonObject data)
            {
                using (var app = TestData.SignedIn(data))
                {
                    app.Do("tap Tap to change");
                    app.Do("tap All vehicles");
                    app.Do("tap Van 03");
                    return app.WaitFor("Statistics | ( 4 )");
                }
            }
            var data = TestData.Fleet();

            var with = VehicleFacts(data);
            Assert.Contains("== Facts for Van 03 ==", with);
            Assert.Contains("7. Statistics | ( 4 )", with);
            Assert.Contains("8. Unit controller | ( 1 )", with);

            // An empty features list on the user's group removes the Unit controller entry;
            // Statistics stays in seventh place.
            data["users"][0]["userGroup"]["features"] = new JsonArray();
            var without = VehicleFacts(data);
            Assert.Contains("== Facts for Van 03 ==", without);
            Assert.Contains("7. Statistics | ( 4 )", without);
            Assert.DoesNotContain("Unit controller", without);
        }

        [Fact]
        public void StatisticsEntriesPerBucketMatchTheData()
        {
            // No anchor: the records keep their times. Alerts half-way into hours, so each
            // falls in one hourly bucket whatever the minute the test runs.
            var data = TestData.Fleet();
            data.Remove("anchorUtc");
            var now = DateTimeOffset.UtcNow;
            // The current UTC time cut down to the start of its hour; every offset and bucket is
            // counted from it.
            var hour = new DateTimeOffset(now.Year, now.Month, now.Day, now.Hour, 0, 0, TimeSpan.Zero);
            var alerts = data["alerts"].AsArray();
            // Offsets in minutes from that hour. The first two fall into the bucket that starts 3
            // h earlier, the next ones into those 9 h and 16 h earlier, and the last, 30 h back,
            // lies outside the 20 buckets. The loop needs at most five alerts in the data.
            var at = new[] { -3 * 60 + 20, -3 * 60 + 40, -9 * 60 + 30, -16 * 60 + 10, -30 * 60 + 30 };
            for (var i = 0; i < alerts.Count; i++)
                alerts[i]["eventUtcTimestamp"] = hour.AddMinutes(at[i]).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
            // Buckets labelled in the user's time; those of the last 20 whole hours before this one.
            var offset = TimeSpan.FromMinutes((int)data["users"][0]["utcOffset"]);
            // Buckets run from 20 h before the current hour up to 1 h before it. Each is labelled
            // HH:mm and counts the alerts in [start, start + 1 h). With the offsets above, the
            // bucket 3 h back reads 2.
            var expected = string.Join(", ", Enumerable.Range(1, 20).Reverse().Select(k => hour.AddHours(-k)).Select(b =>
                (b + offset).ToString("HH:mm", CultureInfo.InvariantCulture) + ": " + alerts.Count(a => Time(a["eventUtcTimestamp"]) >= b && Time(a["eventUtcTimestamp"]) < b.AddHours(1))));

            using (var app = TestData.SignedIn(data))
            {
                app.Do("menu");
                app.Do("tap Statistics");
                var screen = app.WaitFor("Number of exceptions |");

                // Single throws unless exactly one screen line holds the alerts chart.
                var line = screen.Split('\n').Single(l => l.Contains("Number of alerts"));
                Assert.Contains(expected, line);
            }
        }
    }
}
