// Stands in for the fleet REST API's calls that are not plain entity queries: the current user's
// features and menu items, output commands, statistics and user feedback.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace FleetApi
{
    public static class Handlers
    {
        private static readonly JsonSerializerOptions json = new JsonSerializerOptions(Store.Json) { Converters = { new UtcConverter() }, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Map(WebApplication app)
        {
            app.MapGet("/api/Features/_.current", (HttpContext c) => List(UserOf(c)?.UserGroup?.Features ?? new List<Guid>()));
            app.MapGet("/api/Users/_.getCustomMenuItems", (HttpContext c) => List(UserOf(c)?.UserGroup?.MenuItems ?? new List<JsonElement>()));
            app.MapPost("/api/OutputControls", async (HttpRequest r) =>
            {
                var control = await r.ReadFromJsonAsync<OutputControl>(json);
                var vehicle = Store.Data.Vehicles.FirstOrDefault(v => v.Id == control.Vehicle_Id);
                if (vehicle == null || control.PortNo is not byte port || port < 1 || port > 14)
                    return Results.BadRequest();
                // The unit switches the port and reports its new output bits back.
                Switch(vehicle.LastKnownDetail, port, control.State);
                return Results.Json(Record(vehicle, control), json);
            });
            app.MapPost("/api/UserFeedbacks", async (HttpRequest r) =>
            {
                var feedback = await r.ReadFromJsonAsync<JsonElement>();
                lock (Store.Data.UserFeedbacks) Store.Data.UserFeedbacks.Add(feedback);
                return Results.Json(feedback);
            });
            app.MapPost("/api/Statistics", async (HttpRequest r) => List(Statistics(await r.ReadFromJsonAsync<StatisticsQuery>(json))));
        }

        private static IResult List<T>(IEnumerable<T> items) => Results.Json(new { value = items }, json);

        public static User UserOf(HttpContext c) => Store.Data.Users.FirstOrDefault(u => u.Id == (Guid)c.Items["user"]);

        /// <summary>Sets an output as the unit reports it: ports 1-6 on bits 0-5, port 7 on from bit 8
        /// (bits 6 and 7 are no outputs).</summary>
        public static void Switch(LastKnownDetail detail, byte port, bool on)
        {
            var bit = (short)(1 << (port <= 6 ? port - 1 : port + 1));
            detail.OutputStatus = (short)(on ? (detail.OutputStatus ?? 0) | bit : (detail.OutputStatus ?? 0) & ~bit);
        }

        /// <summary>Keeps a command sent to a vehicle, answered as processed at once.</summary>
        public static OutputControl Record(Vehicle vehicle, OutputControl control)
        {
            var data = Store.Data;
            lock (data.OutputControls)
            {
                var now = Store.Now;
                control.Id = data.OutputControls.Count + 1;
                control.Vehicle_Id = vehicle.Id;
                control.Vehicle_Description = vehicle.Description;
                control.RequestUtcTimestamp = control.ProcessUtcTimestamp = control.DeliverUtcTimestamp = control.ResponseUtcTimestamp = now;
                control.Status = 3;
                control.StatusDescription = "Delivered";
                vehicle.LastKnownDetail.UtcTimestamp = now;
                data.OutputControls.Add(control);
                return control;
            }
        }

        public class StatisticsQuery
        {
            public Guid? Vehicle_Id { get; set; }
            public Guid? VehicleGroup_Id { get; set; }
            public Guid? Place_Id { get; set; }
            public Guid? PlaceGroup_Id { get; set; }
            public string StatisticsType { get; set; }
            public string Granularity { get; set; }
            public DateTimeOffset UtcDateStart { get; set; }
            public DateTimeOffset UtcDateEnd { get; set; }
        }

        public class Entry
        {
            public DateTimeOffset DateTime { get; set; }
            public double Value { get; set; }
        }

        /// <summary>The entries of the asked type counted per hour, day or month from the start
        /// (one bucket for any other granularity); an unknown or missing type gives no entries.</summary>
        public static List<Entry> Statistics(StatisticsQuery q)
        {
            var data = Store.Data;
            bool InScope(Guid? vehicle, Guid? place = null) =>
                (q.Vehicle_Id == null || vehicle == q.Vehicle_Id)
                && (q.VehicleGroup_Id == null || data.Vehicles.Any(v => v.Id == vehicle && v.VehicleGroupIds.Contains(q.VehicleGroup_Id.Value)))
                && (q.Place_Id == null || place == null || place == q.Place_Id)
                && (q.PlaceGroup_Id == null || place == null || data.Places.Any(p => p.Id == place && p.PlaceGroupIds.Contains(q.PlaceGroup_Id.Value)));
            Func<DateTimeOffset, DateTimeOffset, int> count = q.StatisticsType switch
            {
                "NumberOfActiveTrips" => (a, b) => data.Trips.Count(t => InScope(t.Vehicle_Id) && t.StartUtcTimestamp < b && t.EndUtcTimestamp >= a),
                "NumberOfAlerts" => (a, b) => data.Alerts.Count(x => InScope(x.Vehicle_Id) && x.EventUtcTimestamp >= a && x.EventUtcTimestamp < b),
                "NumberOfPlaceEntryExits" => (a, b) => data.GeofenceEntryExits.Count(x => InScope(x.Vehicle_Id, x.Place_Id) && x.EntryUtcTimestamp >= a && x.EntryUtcTimestamp < b),
                "NumberOfExceptions" => (a, b) => data.Events.Count(e => InScope(e.Vehicle_Id) && Store.IsException(e.EventType_Id) && e.UtcTimestamp >= a && e.UtcTimestamp < b),
                _ => null
            };
            var entries = new List<Entry>();
            if (count == null)
                return entries;
            var s = q.UtcDateStart.ToUniversalTime();
            Func<DateTimeOffset, DateTimeOffset> next;
            DateTimeOffset start;
            switch (q.Granularity)
            {
                case "Hourly": start = new DateTimeOffset(s.Year, s.Month, s.Day, s.Hour, 0, 0, TimeSpan.Zero); next = t => t.AddHours(1); break;
                case "Daily": start = new DateTimeOffset(s.Date, TimeSpan.Zero); next = t => t.AddDays(1); break;
                case "Monthly": start = new DateTimeOffset(s.Year, s.Month, 1, 0, 0, 0, TimeSpan.Zero); next = t => t.AddMonths(1); break;
                default: start = s; next = t => q.UtcDateEnd; break;
            }
            for (var t = start; t < q.UtcDateEnd; t = next(t))
                entries.Add(new Entry { DateTime = t, Value = count(t < s ? s : t, next(t) > q.UtcDateEnd ? q.UtcDateEnd : next(t)) });
            return entries;
        }

        /// <summary>Writes times in UTC ending in Z, as the app's parser needs.</summary>
        private class UtcConverter : JsonConverter<DateTimeOffset>
        {
            public override DateTimeOffset Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options) =>
                DateTimeOffset.Parse(reader.GetString(), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal);

            public override void Write(Utf8JsonWriter writer, DateTimeOffset value, JsonSerializerOptions options) =>
                writer.WriteStringValue(value.UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFF'Z'"));
        }
    }
}
