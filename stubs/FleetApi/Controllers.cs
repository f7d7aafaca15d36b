// Stands in for the fleet REST API's OData entity sets: the library answers $filter, $orderby,
// $top, $skip, $count, $select and $expand over the data; the handlers here pick the scope
// (custom parameters, current user) and carry out the bound operations.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.AspNetCore.OData.Results;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.AspNetCore.OData.Query.Expressions;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.OData.UriParser;

namespace FleetApi
{
    /// <summary>GET Set and GET Set(key) over the data, answered by the query library.</summary>
    public abstract class SetController<T, TKey> : ODataController
    {
        protected abstract List<T> Items(Data data);
        protected abstract TKey KeyOf(T item);
        protected virtual IEnumerable<T> Scope(IEnumerable<T> items) => items;

        [EnableQuery(MaxExpansionDepth = 4, MaxAnyAllExpressionDepth = 3)]
        public IActionResult Get() => Ok(Scope(Items(Store.Data)).AsQueryable());

        [EnableQuery(MaxExpansionDepth = 4)]
        public IActionResult Get(TKey key) => Ok(SingleResult.Create(Find(key) is T item ? new[] { item }.AsQueryable() : Enumerable.Empty<T>().AsQueryable()));

        protected T Find(TKey key) => Items(Store.Data).FirstOrDefault(x => EqualityComparer<TKey>.Default.Equals(KeyOf(x), key));

        protected string Param(string name) => Request.Query[name].FirstOrDefault();

        protected DateTimeOffset? DateParam(string name) =>
            Param(name) is string s ? DateTimeOffset.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal) : null;

        /// <summary>The custom parameters vehicle_Id and vehicleGroup_Id.</summary>
        protected bool OfVehicle(Guid vehicle)
        {
            if (Param("vehicle_Id") is string v && Guid.Parse(v) != vehicle) return false;
            return Param("vehicleGroup_Id") is not string g
                || Store.Data.Vehicles.Any(x => x.Id == vehicle && x.VehicleGroupIds.Contains(Guid.Parse(g)));
        }
    }

    public class UsersController : SetController<User, Guid>
    {
        protected override List<User> Items(Data data) => data.Users;
        protected override Guid KeyOf(User item) => item.Id;

        [HttpGet("api/Users/_.self")]
        [EnableQuery(MaxExpansionDepth = 4)]
        public IActionResult Self() => Get((Guid)HttpContext.Items["user"]);
    }

    public class VehicleGroupsController : SetController<VehicleGroup, Guid>
    {
        protected override List<VehicleGroup> Items(Data data) => data.VehicleGroups;
        protected override Guid KeyOf(VehicleGroup item) => item.Id;
        protected override IEnumerable<VehicleGroup> Scope(IEnumerable<VehicleGroup> items)
        {
            var group = Handlers.UserOf(HttpContext)?.UserGroup_Id;
            return items.Where(g => g.UserGroup_Id == null || g.UserGroup_Id == group);
        }
    }

    public class VehiclesController : SetController<Vehicle, Guid>
    {
        protected override List<Vehicle> Items(Data data) => data.Vehicles;
        protected override Guid KeyOf(Vehicle item) => item.Id;

        /// <summary>What the vehicle last reported; 204 when it never did.</summary>
        [HttpGet("api/Vehicles({key})/lastKnownDetail")]
        public IActionResult GetLastKnownDetail(Guid key) => Find(key)?.LastKnownDetail is LastKnownDetail d ? Ok(d) : NoContent();

        [HttpPost("api/Vehicles({key})/_.poll")]
        public IActionResult Poll(Guid key)
        {
            var vehicle = Find(key);
            if (vehicle == null) return NotFound();
            var polls = Store.Data.Polls;
            lock (polls)
            {
                var now = Store.Now;
                var poll = new Poll { Id = polls.Count + 1, User_Id = (Guid)HttpContext.Items["user"], Vehicle_Id = key, RequestUtcTimestamp = now, ResponseUtcTimestamp = now, Status = 3, StatusDescription = "Delivered" };
                polls.Add(poll);
                vehicle.LastKnownDetail.UtcTimestamp = now;
                return Ok(poll);
            }
        }

        // The unit's output 1 drives the immobiliser: on while the vehicle is disabled.
        [HttpPost("api/Vehicles({key})/_.enable")]
        public IActionResult Enable(Guid key) => Command(key, "Enable", d => { d.IsEnabled = true; Handlers.Switch(d, 1, false); });

        [HttpPost("api/Vehicles({key})/_.disable")]
        public IActionResult Disable(Guid key) => Command(key, "Disable", d => { d.IsEnabled = false; Handlers.Switch(d, 1, true); });

        [HttpPost("api/Vehicles({key})/_.setRecoveryOn")]
        public IActionResult SetRecoveryOn(Guid key) => Command(key, "RecoveryOn", d => d.IsRecoveryOn = true);

        [HttpPost("api/Vehicles({key})/_.setRecoveryOff")]
        public IActionResult SetRecoveryOff(Guid key) => Command(key, "RecoveryOff", d => d.IsRecoveryOn = false);

        private IActionResult Command(Guid key, string style, Action<LastKnownDetail> apply)
        {
            var vehicle = Find(key);
            if (vehicle == null) return NotFound();
            apply(vehicle.LastKnownDetail);
            return Ok(Handlers.Record(vehicle, new OutputControl { Style = style, State = true }));
        }
    }

    public class OutputStylesController : SetController<OutputStyle, Guid>
    {
        protected override List<OutputStyle> Items(Data data) => data.OutputStyles;
        protected override Guid KeyOf(OutputStyle item) => item.Id;
    }

    public class OutputControlsController : SetController<OutputControl, int>
    {
        protected override List<OutputControl> Items(Data data) => data.OutputControls;
        protected override int KeyOf(OutputControl item) => item.Id;
    }

    public class PollsController : SetController<Poll, int>
    {
        protected override List<Poll> Items(Data data) => data.Polls;
        protected override int KeyOf(Poll item) => item.Id;
    }

    public class LastKnownPositionsController : SetController<LastKnownPosition, Guid>
    {
        protected override List<LastKnownPosition> Items(Data data) => data.LastKnownPositions;
        protected override Guid KeyOf(LastKnownPosition item) => item.Vehicle_Id;

        [HttpPost("api/LastKnownPositions/_.getMany")]
        [EnableQuery(MaxExpansionDepth = 4)]
        public IActionResult GetMany(ODataActionParameters parameters)
        {
            var ids = (parameters?["vehicleIds"] as IEnumerable<Guid>)?.ToList() ?? new List<Guid>();
            return Ok(Store.Data.LastKnownPositions.Where(p => ids.Contains(p.Vehicle_Id)).AsQueryable());
        }
    }

    /// <summary>Trips overlapping [utcStartDate, utcEndDate] of a vehicle or a vehicle group.</summary>
    public class TripsController : SetController<Trip, long>
    {
        protected override List<Trip> Items(Data data) => data.Trips;
        protected override long KeyOf(Trip item) => item.Id;
        protected override IEnumerable<Trip> Scope(IEnumerable<Trip> items)
        {
            var start = DateParam("utcStartDate");
            var end = DateParam("utcEndDate");
            return items.Where(t => (start == null || t.EndUtcTimestamp >= start) && (end == null || t.StartUtcTimestamp <= end) && OfVehicle(t.Vehicle_Id));
        }

        [HttpGet("api/Trips({key})/events")]
        [EnableQuery]
        public IActionResult GetEvents(long key) => Ok((Find(key)?.Events ?? new List<Event>()).AsQueryable());

        [HttpGet("api/Trips({key})/labels")]
        [EnableQuery]
        public IActionResult GetLabels(long key) => Ok((Find(key)?.Labels ?? new List<Label>()).AsQueryable());

        [HttpPost("api/Trips({key})/_.setLabels")]
        public IActionResult SetLabels(long key, ODataActionParameters parameters)
        {
            var trip = Find(key);
            if (trip == null) return NotFound();
            trip.LabelIds = (parameters?["ids"] as IEnumerable<int>)?.ToList() ?? new List<int>();
            trip.Labels = Store.Data.Labels.Where(l => trip.LabelIds.Contains(l.Id)).ToList();
            return NoContent();
        }
    }

    /// <summary>Events within [utcStartDate, utcEndDate] (inclusive) of a vehicle or a vehicle group.</summary>
    public class EventsController : SetController<Event, long>
    {
        protected override List<Event> Items(Data data) => data.Events;
        protected override long KeyOf(Event item) => item.Id;
        protected override IEnumerable<Event> Scope(IEnumerable<Event> items)
        {
            var start = DateParam("utcStartDate");
            var end = DateParam("utcEndDate");
            return items.Where(e => (start == null || e.UtcTimestamp >= start) && (end == null || e.UtcTimestamp <= end) && OfVehicle(e.Vehicle_Id));
        }
    }

    public class LabelsController : SetController<Label, int>
    {
        protected override List<Label> Items(Data data) => data.Labels;
        protected override int KeyOf(Label item) => item.Id;
    }

    public class AlertsController : SetController<Alert, int>
    {
        protected override List<Alert> Items(Data data) => data.Alerts;
        protected override int KeyOf(Alert item) => item.Id;
    }

    public class GeofenceEntryExitsController : SetController<GeofenceEntryExit, int>
    {
        protected override List<GeofenceEntryExit> Items(Data data) => data.GeofenceEntryExits;
        protected override int KeyOf(GeofenceEntryExit item) => item.Id;
    }

    public class NotificationsController : SetController<Notification, int>
    {
        protected override List<Notification> Items(Data data) => data.Notifications;
        protected override int KeyOf(Notification item) => item.Id;
    }

    public class PlacesController : SetController<Place, Guid>
    {
        protected override List<Place> Items(Data data) => data.Places;
        protected override Guid KeyOf(Place item) => item.Id;
    }

    public class PlaceGroupsController : SetController<PlaceGroup, Guid>
    {
        protected override List<PlaceGroup> Items(Data data) => data.PlaceGroups;
        protected override Guid KeyOf(PlaceGroup item) => item.Id;
    }

    public class CustomThemesController : SetController<CustomTheme, Guid>
    {
        protected override List<CustomTheme> Items(Data data) => data.CustomThemes;
        protected override Guid KeyOf(CustomTheme item) => item.Id;
    }

    /// <summary>contains() ignores case, as the fleet database's text search does.</summary>
    public class CaseInsensitiveFilterBinder : FilterBinder
    {
        protected override Expression BindContains(SingleValueFunctionCallNode node, QueryBinderContext context) =>
            new IgnoreCase().Visit(base.BindContains(node, context));

        private class IgnoreCase : ExpressionVisitor
        {
            private static readonly MethodInfo contains = typeof(string).GetMethod(nameof(string.Contains), new[] { typeof(string), typeof(StringComparison) });

            protected override Expression VisitMethodCall(MethodCallExpression call) =>
                call.Method.DeclaringType == typeof(string) && call.Method.Name == nameof(string.Contains) && call.Arguments.Count == 1
                    ? Expression.Call(Visit(call.Object), contains, Visit(call.Arguments[0]), Expression.Constant(StringComparison.OrdinalIgnoreCase))
                    : base.VisitMethodCall(call);
        }
    }
}
