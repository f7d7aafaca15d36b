// Stands in for the fleet REST API's database and token store: the data loaded from the JSON file
// named on the command line (read again whenever the file changes, so a run or a test can move a
// vehicle), the commands and feedback the app sends, and the issued access and refresh tokens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace FleetApi
{
    public class Data
    {
        /// <summary>When set, every timestamp in the file is moved by (now - AnchorUtc), so the
        /// data keeps looking recent.</summary>
        public DateTimeOffset? AnchorUtc { get; set; }
        public Dictionary<Guid, string> EventTypes { get; set; } = new Dictionary<Guid, string>();
        public List<User> Users { get; set; } = new List<User>();
        public List<VehicleGroup> VehicleGroups { get; set; } = new List<VehicleGroup>();
        public List<Vehicle> Vehicles { get; set; } = new List<Vehicle>();
        public List<LastKnownPosition> LastKnownPositions { get; set; } = new List<LastKnownPosition>();
        public List<Trip> Trips { get; set; } = new List<Trip>();
        public List<Event> Events { get; set; } = new List<Event>();
        public List<Alert> Alerts { get; set; } = new List<Alert>();
        public List<GeofenceEntryExit> GeofenceEntryExits { get; set; } = new List<GeofenceEntryExit>();
        public List<Notification> Notifications { get; set; } = new List<Notification>();
        public List<Place> Places { get; set; } = new List<Place>();
        public List<PlaceGroup> PlaceGroups { get; set; } = new List<PlaceGroup>();
        public List<Label> Labels { get; set; } = new List<Label>();
        public List<OutputStyle> OutputStyles { get; set; } = new List<OutputStyle>();
        public List<CustomTheme> CustomThemes { get; set; } = new List<CustomTheme>();
        public List<OutputControl> OutputControls { get; set; } = new List<OutputControl>();
        public List<Poll> Polls { get; set; } = new List<Poll>();
        public List<JsonElement> UserFeedbacks { get; set; } = new List<JsonElement>();
    }

    public static class Store
    {
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions(JsonSerializerDefaults.Web);
        private static readonly object gate = new object();
        private static string path;
        private static DateTime stamp;
        private static Data data;
        private static TimeSpan? delta;

        /// <summary>The current time in whole seconds, as the app's queries give times.</summary>
        public static DateTimeOffset Now => DateTimeOffset.FromUnixTimeSeconds(DateTimeOffset.UtcNow.ToUnixTimeSeconds());

        public static void Load(string dataPath)
        {
            lock (gate)
            {
                path = Path.GetFullPath(dataPath);
                data = null;
                delta = null;
                Reload();
            }
        }

        /// <summary>The current data; read again first when the file has changed since.</summary>
        public static Data Data
        {
            get
            {
                lock (gate)
                {
                    if (File.GetLastWriteTimeUtc(path) != stamp)
                    {
                        // A file caught half-written keeps the old data until it is whole.
                        try { Reload(); } catch (Exception) when (data != null) { }
                    }
                    return data;
                }
            }
        }

        private static void Reload()
        {
            var time = File.GetLastWriteTimeUtc(path);
            var d = JsonSerializer.Deserialize<Data>(File.ReadAllText(path), Json);
            if (d.AnchorUtc.HasValue)
            {
                // Fixed at the first load, so a reload moves only what the file changed.
                delta ??= TimeSpan.FromMinutes(Math.Round((DateTimeOffset.UtcNow - d.AnchorUtc.Value).TotalMinutes));
                foreach (var item in d.GetType().GetProperties().Select(p => p.GetValue(d)).OfType<IList>().SelectMany(l => l.Cast<object>()))
                    Shift(item, delta.Value);
            }
            Link(d);
            data = d;
            stamp = time;
        }

        private static void Shift(object item, TimeSpan delta)
        {
            if (item == null || item.GetType().Namespace != typeof(Store).Namespace)
                return;
            foreach (var p in item.GetType().GetProperties())
            {
                var value = p.GetValue(item);
                if (value is DateTimeOffset time && time != default)
                    p.SetValue(item, time + delta);
                else if (p.PropertyType == typeof(LastKnownDetail))
                    Shift(value, delta);
            }
        }

        /// <summary>Joins the records by their ids and fills the fields that repeat another
        /// record's (descriptions, counts, bounds), so the file need not repeat them.</summary>
        private static void Link(Data d)
        {
            var vehicles = d.Vehicles.ToDictionary(v => v.Id);
            var places = d.Places.ToDictionary(p => p.Id);
            var events = d.Events.ToDictionary(e => e.Id);
            foreach (var v in d.Vehicles)
            {
                v.VehicleGroups = d.VehicleGroups.Where(g => v.VehicleGroupIds.Contains(g.Id)).ToList();
                v.OutputPorts.ForEach(p => p.Vehicle_Id = v.Id);
                v.LastKnownDetail ??= new LastKnownDetail();
                v.LastKnownDetail.Vehicle_Id = v.Id;
                v.UsageStatistics ??= new UsageStatistics { DeviceOdometer = v.Odometer ?? 0, ComputedOdometer = v.Odometer ?? 0 };
                v.UsageStatistics.Vehicle_Id = v.Id;
            }
            foreach (var g in d.VehicleGroups)
                g.VehicleCount = d.Vehicles.Count(v => v.VehicleGroupIds.Contains(g.Id));
            foreach (var e in d.Events)
            {
                FillVehicle(vehicles, e.Vehicle_Id, x => e.Vehicle_Description ??= x.Description, x => e.Vehicle_Registration ??= x.Registration);
                if (vehicles.TryGetValue(e.Vehicle_Id, out var v) && e.Unit_Id == Guid.Empty) { e.Unit_Id = v.Unit_Id ?? Guid.Empty; e.Unit_Description ??= v.Unit_Description; }
                e.EventType_Description ??= d.EventTypes.GetValueOrDefault(e.EventType_Id);
                e.LocationDescription ??= $"{e.Latitude:0.0000}, {e.Longitude:0.0000}";
            }
            foreach (var t in d.Trips)
            {
                FillVehicle(vehicles, t.Vehicle_Id, x => t.Vehicle_Description ??= x.Description, x => t.Vehicle_Registration ??= x.Registration);
                if (vehicles.TryGetValue(t.Vehicle_Id, out var v) && t.Unit_Id == Guid.Empty) { t.Unit_Id = v.Unit_Id ?? Guid.Empty; t.Unit_Description ??= v.Unit_Description; }
                t.Events = d.Events.Where(e => e.Vehicle_Id == t.Vehicle_Id && e.UtcTimestamp >= t.StartUtcTimestamp && e.UtcTimestamp <= t.EndUtcTimestamp).OrderBy(e => e.UtcTimestamp).ToList();
                t.Labels = d.Labels.Where(l => t.LabelIds.Contains(l.Id)).ToList();
                t.Duration ??= (int)(t.EndUtcTimestamp - t.StartUtcTimestamp).TotalSeconds;
                var first = t.Events.FirstOrDefault();
                var last = t.Events.LastOrDefault();
                if (first != null)
                {
                    t.StartLatitude ??= first.Latitude; t.StartLongitude ??= first.Longitude; t.StartLocationDescription ??= first.LocationDescription;
                    t.EndLatitude ??= last.Latitude; t.EndLongitude ??= last.Longitude; t.EndLocationDescription ??= last.LocationDescription;
                    t.MaxSpeed = Math.Max(t.MaxSpeed, t.Events.Max(e => e.Speed ?? 0));
                    t.NumberOfDriverBehaviourExceptions = t.Events.Count(e => IsException(e.EventType_Id));
                }
            }
            foreach (var p in d.LastKnownPositions)
            {
                FillVehicle(vehicles, p.Vehicle_Id, x => p.Vehicle_Description ??= x.Description, x => p.Vehicle = x);
                p.EventType_Description ??= d.EventTypes.GetValueOrDefault(p.EventType_Id);
                p.UtcLastModified ??= p.UtcTimestamp;
                p.LocationDescription ??= $"{p.Latitude:0.0000}, {p.Longitude:0.0000}";
                if (p.Vehicle != null) { p.VehicleIcon ??= p.Vehicle.VehicleIcon; p.Vehicle.LastKnownEventUtcTimestamp ??= p.UtcTimestamp; }
            }
            foreach (var a in d.Alerts)
            {
                FillVehicle(vehicles, a.Vehicle_Id, x => a.Vehicle_Description ??= x.Description, x => a.Vehicle = x);
                a.EventType_Description ??= d.EventTypes.GetValueOrDefault(a.EventType_Id);
                if (events.TryGetValue(a.Event_Id, out var e)) { a.Latitude ??= e.Latitude; a.Longitude ??= e.Longitude; a.LocationDescription ??= e.LocationDescription; a.Speed ??= e.Speed; }
                if (a.ProcessUtcTimestamp == default) a.ProcessUtcTimestamp = a.EventUtcTimestamp;
            }
            foreach (var p in d.Places)
            {
                p.PlaceGroups = d.PlaceGroups.Where(g => p.PlaceGroupIds.Contains(g.Id)).ToList();
                Bounds(p);
            }
            foreach (var g in d.PlaceGroups)
                g.PlaceCount = d.Places.Count(p => p.PlaceGroupIds.Contains(g.Id));
            foreach (var x in d.GeofenceEntryExits)
            {
                FillVehicle(vehicles, x.Vehicle_Id, v => x.Vehicle_Description ??= v.Description, v => x.Vehicle = v);
                if (places.TryGetValue(x.Place_Id, out var p)) { x.Place = p; x.Place_Description ??= p.Description; }
                if (events.TryGetValue(x.EntryEvent_Id, out var entry)) { x.EntryEvent = entry; if (x.EntryLatitude == 0) { x.EntryLatitude = entry.Latitude ?? 0; x.EntryLongitude = entry.Longitude ?? 0; } }
                if (x.ExitEvent_Id.HasValue && events.TryGetValue(x.ExitEvent_Id.Value, out var exit)) { x.ExitEvent = exit; x.ExitLatitude ??= exit.Latitude; x.ExitLongitude ??= exit.Longitude; }
                if (x.ExitUtcTimestamp.HasValue) x.Duration ??= (int)(x.ExitUtcTimestamp.Value - x.EntryUtcTimestamp).TotalSeconds;
            }
            foreach (var n in d.Notifications)
            {
                if (n.Vehicle_Id.HasValue) FillVehicle(vehicles, n.Vehicle_Id.Value, v => n.Vehicle_Description ??= v.Description, v => n.Vehicle = v);
                if (n.Place_Id.HasValue && places.TryGetValue(n.Place_Id.Value, out var p)) n.Place = p;
            }
            foreach (var t in d.CustomThemes)
                t.Assets.ForEach(a => a.CustomTheme_Id = t.Id);
            foreach (var u in d.Users.Where(u => u.UserGroup != null))
            {
                u.UserGroup_Id = u.UserGroup.Id;
                u.UserGroup.Settings.ForEach(s => s.UserGroup_Id = u.UserGroup.Id);
            }
        }

        private static void FillVehicle(Dictionary<Guid, Vehicle> vehicles, Guid id, params Action<Vehicle>[] fill)
        {
            if (vehicles.TryGetValue(id, out var v))
                foreach (var f in fill) f(v);
        }

        /// <summary>The driver-behaviour event types (those the app's exception filter names).</summary>
        public static bool IsException(Guid eventType) =>
            eventType.ToString().StartsWith("f4117043-f3c9-4986-b840-d374eca8d2c", StringComparison.Ordinal);

        /// <summary>Bounds and centre from the WKT coordinates, widened by the buffer.</summary>
        private static void Bounds(Place p)
        {
            var nums = Regex.Matches(p.Geometry ?? "", @"-?\d+(\.\d+)?").Select(m => decimal.Parse(m.Value, CultureInfo.InvariantCulture)).ToList();
            if (nums.Count < 2)
                return;
            var lons = nums.Where((n, i) => i % 2 == 0).ToList();
            var lats = nums.Where((n, i) => i % 2 == 1).ToList();
            var b = (decimal)(p.Buffer ?? 0);
            p.LeftLongitude = lons.Min() - b; p.RightLongitude = lons.Max() + b;
            p.BottomLatitude = lats.Min() - b; p.TopLatitude = lats.Max() + b;
            p.CenterLatitude ??= (p.TopLatitude + p.BottomLatitude) / 2;
            p.CenterLongitude ??= (p.LeftLongitude + p.RightLongitude) / 2;
        }
    }

    /// <summary>Issued tokens: access tokens expire after ExpiresIn seconds; refresh tokens are
    /// signed with the user's password, so they outlive a restart of the server (as a real token
    /// server's do) and stop working when the password changes.</summary>
    public static class Tokens
    {
        public static int ExpiresIn = 3600;
        public static int RefreshGrants;
        private static readonly Dictionary<string, (Guid user, DateTimeOffset expires)> access = new Dictionary<string, (Guid, DateTimeOffset)>();

        public static object Issue(Guid user)
        {
            lock (access)
            {
                var token = Guid.NewGuid().ToString("N");
                var refreshToken = user.ToString("N") + "." + Guid.NewGuid().ToString("N");
                refreshToken += "." + Signature(refreshToken);
                access[token] = (user, DateTimeOffset.UtcNow.AddSeconds(ExpiresIn));
                return new Dictionary<string, object>
                {
                    ["access_token"] = token, ["expires_in"] = ExpiresIn, ["token_type"] = "Bearer", ["refresh_token"] = refreshToken
                };
            }
        }

        public static Guid? UserOfRefreshToken(string token)
        {
            lock (access)
            {
                var dot = token?.LastIndexOf('.') ?? -1;
                if (dot < 0 || Signature(token.Substring(0, dot)) != token.Substring(dot + 1)) return null;
                RefreshGrants++;
                return Guid.Parse(token.Substring(0, 32));
            }
        }

        /// <summary>HMAC of "user.nonce" keyed with that user's password; null for no such user.</summary>
        private static string Signature(string userAndNonce)
        {
            var user = Guid.TryParse(userAndNonce.Split('.')[0], out var id) ? Store.Data.Users.FirstOrDefault(u => u.Id == id) : null;
            return user == null ? null : Convert.ToHexString(System.Security.Cryptography.HMACSHA256.HashData(
                System.Text.Encoding.UTF8.GetBytes(user.Password ?? ""), System.Text.Encoding.UTF8.GetBytes(userAndNonce)));
        }

        public static Guid? UserOfAccessToken(string token)
        {
            lock (access)
                return token != null && access.TryGetValue(token, out var t) && t.expires > DateTimeOffset.UtcNow ? t.user : null;
        }
    }
}
