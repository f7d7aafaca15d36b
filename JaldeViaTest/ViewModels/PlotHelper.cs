/*
 * Turns WelteRo data into nested plottable entities on an ObjectPlotter: a trip with its events, a
 * vehicle's events over a date range (optionally under a trip built from them), or a place visit
 * with its place and nearby events. Each path fetches events, wraps them in an EventList, creates
 * the entity under its parent, then passes it to HandleExceptions. That call either adds one child
 * event list per exception event and batch-plots them, or removes such children. Parents are
 * created before children, since each CreatePlottableEntity call takes the parent entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using MapControl.Logic.Maps;
using MapControl.Models.Plotting;
using WelteRo;
using WelteRo.ApiAccess;
using WelteRo.Models;

namespace JaldeVia.Test.ViewModels
{
    /// <summary>
    /// Builds plottable trips, event lists and place entry/exit visits on an ObjectPlotter,
    /// fetching missing data from the WelteRo.
    /// </summary>
    public static class PlotHelper
    {
        /// <summary>
        /// Fetches the trip's events by paging, oldest first with a fixed field selection, and
        /// returns null without creating any entity when there are none; otherwise nests an event
        /// list under a new trip entity, itself under root when one is given, and plots the trip.
        /// </summary>
        public static async Task<PlottableEntityTrip> PlotTrip(ObjectPlotter objectPlotter, Trip trip, PlottableEntityRoot root = null, bool showExceptions = true)
        {
            var events = await WelteRoClient.Instance.GetListViaPaging<Event>($"Trips({trip.Id})/events?$orderby=utcTimestamp&$select=direction,eventType_Description,eventType_Id,id,latitude,longitude,speed,vehicle_Description,vehicle_Id,vehicle_Registration,utcTimestamp");

            if (events.Count > 0)
            {
                var plottedTrip = objectPlotter.CreatePlottableEntity(trip, root);

                var eventList = objectPlotter.CreatePlottableEntity(new EventList(events) { ParentTripId = trip.Id }, plottedTrip) as PlottableEntityEventList;

                HandleExceptions(objectPlotter, eventList, showExceptions);

                plottedTrip.Plot();

                // The as cast gives null if the plotter created some other entity type for a Trip.
                return plottedTrip as PlottableEntityTrip;
            }

            return null;
        }

        /// <summary>
        /// Fetches every event of one vehicle between the two dates, oldest first, and returns null
        /// when there are none; otherwise plots them as one event list, nested under root or, with
        /// createUnfinishedTrip, under a trip entity made from the events.
        /// </summary>
        public static async Task<PlottableEntityEventList> PlotEvents(ObjectPlotter objectPlotter, DateTime startDate, DateTime endDate, Guid vehicleId, PlottableEntityRoot root = null, bool showExceptions = true, bool createUnfinishedTrip = false)
        {
            var events = await WelteRoClient.Instance.GetListViaPaging<Event>($"Events?$orderby=utcTimestamp&utcStartDate={Helpers.GetODataDateString(startDate)}&utcEndDate={Helpers.GetODataDateString(endDate)}&vehicle_Id={vehicleId}");

            if (events.Count > 0)
            {
                var eventList = new EventList(events);

                if (createUnfinishedTrip)
                {
                    // Count is above zero here, so both lookups find an event; because the query
                    // orders by utcTimestamp, the first gives the trip's start and the last its
                    // end, e.g. events at 08:00, 08:30 and 09:10 make a trip from 08:00 to 09:10.
                    var firstEvent = events.FirstOrDefault();
                    var lastEvent = events.LastOrDefault();
                    var unfinishedTrip = new Trip
                    {
                        IsFakeUnfinished = true,
                        Id = firstEvent.Id, // Hack/cheat to get us an actual route so we can plot it
                        Unit_Id = firstEvent.Unit_Id,
                        Vehicle_Id = firstEvent.Vehicle_Id,
                        Vehicle_Description = firstEvent.Vehicle_Description,
                        Vehicle_Registration = firstEvent.Vehicle_Registration,
                        EndLatitude = lastEvent.Latitude,
                        EndLongitude = lastEvent.Longitude,
                        EndUtcTimestamp = lastEvent.UtcTimestamp,
                        StartLatitude = firstEvent.Latitude,
                        StartLongitude = firstEvent.Longitude,
                        StartUtcTimestamp = firstEvent.UtcTimestamp,
                    };

                    eventList.ParentTripId = unfinishedTrip.Id;
                    // Root is replaced by the new trip entity so the event list below becomes its
                    // child.
                    root = objectPlotter.CreatePlottableEntity(unfinishedTrip, root);
                }

                var plottedEvents = objectPlotter.CreatePlottableEntity(eventList, root) as PlottableEntityEventList;

                HandleExceptions(objectPlotter, plottedEvents, showExceptions);

                plottedEvents.Plot();

                return plottedEvents;
            }

            return null;
        }

        /// <summary>
        /// Wraps each exception event in its own EventList flagged IsSingleException, keeping event
        /// order; five events whose second and fourth are exceptions give two lists of one event
        /// each, and no exceptions give an empty list.
        /// </summary>
        private static List<EventList> ExtractExceptionsAsIndividualEventLists(List<Event> events)
        {
            var eventLists = new List<EventList>();

            foreach (var @event in events)
            {
                if (@event.IsException())
                {
                    var eventList = new EventList();
                    eventList.IsSingleException = true;
                    eventList.Events.Add(@event);
                    eventLists.Add(eventList);
                }
            }

            return eventLists;
        }

        /// <summary>
        /// With showExceptions false, removes the child event lists flagged IsSingleException from
        /// eventList's related entities; with it true, creates one such child per exception event
        /// and batch-plots all related entities.
        /// </summary>
        public static void HandleExceptions(ObjectPlotter objectPlotter, PlottableEntityEventList eventList, bool showExceptions)
        {
            if (!showExceptions)
            {
                var exceptionsToRemove = (from entity in eventList.RelatedEvents.Entities
                                          let plottedEvents = entity as PlottableEntityEventList
                                          let events = plottedEvents.Entity as EventList
                                          where events.IsSingleException
                                          select entity).ToList();
                eventList.RelatedEvents.RemoveEntitiesFromList(exceptionsToRemove, false);
            }
            else
            {
                foreach (var singleException in ExtractExceptionsAsIndividualEventLists((eventList.Entity as EventList).Events))
                {
                    var exceptionEventList = objectPlotter.CreatePlottableEntity(singleException, eventList) as PlottableEntityEventList;

                    // In this branch showExceptions is always true, so each new child is marked to
                    // show its exception.
                    exceptionEventList.ShowExceptions = showExceptions;
                }

                eventList.BatchPlotRelatedEntities();
            }
        }

        /// <summary>
        /// Creates the visit entity first so the place and events can be nested under it, then
        /// loads what the visit lacks: the place by Place_Id, the entry event by EntryEvent_Id, and
        /// the exit event only when ExitEvent_Id has a value, so a visit without an exit keeps
        /// ExitEvent null.
        /// </summary>
        public static async Task<PlottableEntityPlaceEntryExit> PlotPlaceEntryExit(ObjectPlotter objectPlotter, GeofenceEntryExit geofenceEntryExit, bool showEntryExitEvents = true, PlottableEntityRoot root = null, bool showExceptions = true)
        {
            var plottedPlaceEntryExit = objectPlotter.CreatePlottableEntity(geofenceEntryExit, root);

            if (geofenceEntryExit.Place == null)
            {
                geofenceEntryExit.Place = await WelteRoClient.Instance.GetSingle<Place>($"Places({geofenceEntryExit.Place_Id})");
            }

            if (geofenceEntryExit.EntryEvent == null)
            {
                var entryEvent = await WelteRoClient.Instance.GetSingle<Event>($"Events({geofenceEntryExit.EntryEvent_Id})");

                // Only an event fetched here is flagged; an EntryEvent already set on the visit is
                // used as it is.
                entryEvent.IsPlaceEntry = true;

                geofenceEntryExit.EntryEvent = entryEvent;
            }

            if (geofenceEntryExit.ExitEvent == null)
            {
                if (geofenceEntryExit.ExitEvent_Id.HasValue)
                {
                    var exitEvent = await WelteRoClient.Instance.GetSingle<Event>($"Events({geofenceEntryExit.ExitEvent_Id.Value})");

                    exitEvent.IsPlaceExit = true;

                    geofenceEntryExit.ExitEvent = exitEvent;
                }
            }
            objectPlotter.CreatePlottableEntity(geofenceEntryExit.Place, plottedPlaceEntryExit);

            if (showEntryExitEvents)
            {
                await PlotPlaceEntryExitEventsWithoutPlace(objectPlotter, geofenceEntryExit, plottedPlaceEntryExit, showExceptions);
            }

            return plottedPlaceEntryExit as PlottableEntityPlaceEntryExit;
        }

        /// <summary>
        /// Returns null without any request when EntryEvent is null. The window runs from entry to
        /// exit, or for ten minutes after entry when there is no exit event; e.g. entry at 14:00
        /// with no exit gives 14:00 to 14:10.
        /// </summary>
        public static async Task<PlottableEntityEventList> PlotPlaceEntryExitEventsWithoutPlace(ObjectPlotter objectPlotter, GeofenceEntryExit placeEntryExit, PlottableEntityRoot root, bool showExceptions = true)
        {
            if (placeEntryExit.EntryEvent != null)
            {
                var entryTime = placeEntryExit.EntryEvent.UtcTimestamp;
                var endTime = placeEntryExit.ExitEvent?.UtcTimestamp ?? placeEntryExit.EntryEvent.UtcTimestamp.AddMinutes(10);

                var list = await WelteRoClient.Instance.GetList<Event>($"Events?$format=json&$orderby=utcTimestamp&getLocationDescriptions=true&utcStartDate={Helpers.GetODataDateString(entryTime)}&utcEndDate={Helpers.GetODataDateString(endTime)}&vehicle_Id={placeEntryExit.Vehicle_Id}");

                if (list != null && list.Count > 0)
                {
                    // Adds the vehicle's latest event from the hour before entry, up to one second
                    // before it (13:00:00 to 13:59:59 for a 14:00 entry), and re-sorts so it leads
                    // the list.
                    var prevEvents = await WelteRoClient.Instance.GetList<Event>($"Events?$top=1&$format=json&$orderby=utcTimestamp desc&getLocationDescriptions=true&utcStartDate={Helpers.GetODataDateString(entryTime.AddMinutes(-60))}&utcEndDate={Helpers.GetODataDateString(entryTime.AddSeconds(-1))}&vehicle_Id={placeEntryExit.Vehicle_Id}");

                    if (prevEvents != null && prevEvents.Count > 0)
                    {
                        var firstEvent = prevEvents.FirstOrDefault();

                        if (firstEvent != null)
                        {
                            list.Add(firstEvent);

                            list = list.OrderBy(e => e.UtcTimestamp).ToList();
                        }
                    }

                    // Unlike PlotTrip and PlotEvents, no Plot call is made on this list itself;
                    // only HandleExceptions may batch-plot its children.
                    var plottedEvents = objectPlotter.CreatePlottableEntity(new EventList(list), root) as PlottableEntityEventList;

                    HandleExceptions(objectPlotter, plottedEvents, showExceptions);

                    return plottedEvents;
                }
            }

            return null;
        }
    }
}
