/*
 * Fills in the figures shown for one fact by querying the WelteRo service, picking the query from
 * which selection is set and from the fact's Id. Resolve marks the fact as loading, clears its old
 * values, and then hands off to at most one of four private resolvers in a fixed priority order:
 * vehicle, vehicle group, place, place group. Each resolver compares CurrentFact.Id against
 * constants and, for a match, sends OData count queries (and sometimes a top-1 list query) bounded
 * by the DateTimeMode range. Results are written back onto the same CurrentFact object, so callers
 * read ItemCount and ValueDescription from it after the await completes.
 */
using WelteRo.ApiAccess;
using WelteRo.Models;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JaldeVia.Test.Models;
using Common;
using Common.Customization;
using JaldeVia.Test.Resources;
using System.Globalization;
using JaldeVia.Test.Converters;

namespace JaldeVia.Test.Logic.Facts
{
    /// <summary>
    /// Holds no fields; every call works only on the FactStatisticProperties passed in, so one
    /// instance can resolve any number of facts.
    /// </summary>
    public class FactResolver
    {
        public FactResolver()
        {
            
        }

        /// <summary>
        /// Does nothing when CurrentFact is null, and leaves the cleared fact untouched when no
        /// selection is set. When several selections are set, only the first in the order below is
        /// used: with both SelectedVehicle and SelectedPlace set, only the vehicle resolver runs.
        /// </summary>
        public async Task Resolve(FactStatisticProperties properties)
        {

            if (properties.CurrentFact != null)
            {
                try
                {
                    // Loading is flagged before the values are cleared, so the fact never shows
                    // stale figures while its requests are pending.
                    properties.CurrentFact.IsLoading = true;
                    properties.CurrentFact.ClearValues();

                    if (properties.SelectedVehicle != null)
                    {
                        await ResolveForVehicle(properties);
                        // Returning here keeps the later selections from also writing to the same
                        // fact.
                        return;
                    }

                    if (properties.SelectedVehicleGroup != null)
                    {
                        await ResolveForVehicleGroup(properties);
                        return;
                    }

                    if (properties.SelectedPlace != null)
                    {
                        await ResolveForPlace(properties);
                        return;
                    }

                    if (properties.SelectedPlaceGroup != null)
                    {
                        await ResolveForPlaceGroup(properties);
                        return;
                    }

                }
                finally
                {
                    // Runs on every early return and when a request throws; there is no catch, so
                    // the exception still reaches the caller after the flag is reset.
                    properties.CurrentFact.IsLoading = false;
                }
            }
        }

        /// <summary>
        /// Each fact Id is tested by its own if block and each matching block awaits its requests
        /// one after another; an Id matching no constant leaves the fact as Resolve cleared it.
        /// </summary>
        private async Task ResolveForVehicleGroup(FactStatisticProperties properties)
        {

            if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_TRIPS)
            {
                // $top=0 asks for no rows, only the $count total; the date window and group are
                // passed as the utcStartDate, utcEndDate and vehicleGroup_Id query parameters
                // rather than inside $filter.
                long itemCount = await WelteRoClient.Instance.GetCountOnly($"Trips?$format=json&$count=true&$top=0&utcStartDate={Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)}&utcEndDate={Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}&vehicleGroup_Id={properties.SelectedVehicleGroup.Id}");
                properties.CurrentFact.ItemCount = itemCount;
            }

            if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_ALERTS)
            {
                // The any() lambda matches alerts whose vehicle belongs to the group; gt and lt
                // are exclusive, so an alert stamped exactly at DateStart or DateEnd is not
                // counted.
                var count = await WelteRoClient.Instance.GetCountOnly($"Alerts?$format=json&$count=true&$top=0&$filter=vehicle/vehicleGroups/any(x: x/id eq {properties.SelectedVehicleGroup.Id}) and eventUtcTimestamp gt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart) } and eventUtcTimestamp lt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}");
                properties.CurrentFact.ItemCount = count;

                // A second request with the same filter, ordered newest first and limited to one
                // row, gives the latest alert; the ?. and FirstOrDefault yield null for a null or
                // empty list.
                var lastAlert = (await WelteRoClient.Instance.GetList<Alert>($"Alerts?$format=json&$top=1&$filter=vehicle/vehicleGroups/any(x: x/id eq {properties.SelectedVehicleGroup.Id}) and eventUtcTimestamp gt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart) } and eventUtcTimestamp lt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}&$orderby=eventUtcTimestamp desc"))?.FirstOrDefault();

                if (lastAlert != null)
                {
                    // The UTC timestamp is converted with ToUserDateTime before it is formatted
                    // with Constants.DateTimeFormat.
                    properties.CurrentFact.ValueDescription = AppResources.LastAlert + ": " + lastAlert.EventType_Description + " - " + lastAlert.EventUtcTimestamp.ToUserDateTime().ToString(Constants.DateTimeFormat);
                }
                else
                {
                    properties.CurrentFact.ValueDescription = null;
                }

            }

            if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_EXCEPTIONS)
            {
                // Constants.ExceptionsFilter narrows Events to exceptions; the count and the
                // latest-event query share the same window, group and filter, so the described
                // event is one of those counted.
                long count = await WelteRoClient.Instance.GetCountOnly($"Events?$format=json&$count=true&$top=0&utcStartDate={Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)}&utcEndDate={Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}&vehicleGroup_Id={properties.SelectedVehicleGroup.Id}&$filter={Constants.ExceptionsFilter}");
                properties.CurrentFact.ItemCount = count;
                var lastException = (await WelteRoClient.Instance.GetList<Event>($"Events?$format=json&$top=1&utcStartDate={Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)}&utcEndDate={Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}&vehicleGroup_Id={properties.SelectedVehicleGroup.Id}&$orderby=utcTimestamp desc&$filter={Constants.ExceptionsFilter}"))?.FirstOrDefault();

                if (lastException != null)
                {
                    properties.CurrentFact.ValueDescription = AppResources.LastException + ": " + lastException.EventType_Description + " - " + lastException.UtcTimestamp.ToUserDateTime().ToString(Constants.DateTimeFormat);

                }
                else
                {
                    properties.CurrentFact.ValueDescription = null;
                }
            }

            if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_DRIVING)
            {

                // Counts last known positions of the group's vehicles reported after DateStart.
                String api = $"LastKnownPositions?$top=0&$count=true&$filter=vehicle/vehicleGroups/any(x: x/id eq {properties.SelectedVehicleGroup.Id}) and utcTimestamp gt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)}";

                // In actual mode no upper bound is added, so positions stamped after DateEnd are
                // still counted.
                if (!properties.DateTimeMode.IsActual)
                {
                    api += " and utcTimestamp lt " + Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd);
                }

                long itemCount = await WelteRoClient.Instance.GetCountOnly(api);
                properties.CurrentFact.ItemCount = itemCount;
            }

            if  (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_LAST_KNOWN_POSITION)
            {
                // No date condition here: every last known position of the group's vehicles is
                // counted, whatever the selected range.
                long itemCount = await WelteRoClient.Instance.GetCountOnly($"LastKnownPositions?$top=0&$count=true&$filter=vehicle/vehicleGroups/any(x: x/id eq {properties.SelectedVehicleGroup.Id})");
                properties.CurrentFact.ItemCount = itemCount;
            }

            if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_PLACE_ENTRY_EXITS)
            {
                // A record counts when its entry is inside the window, when its exit is inside it,
                // or when it has no exit yet. Example: entered before DateStart with
                // exitUtcTimestamp null is counted; entered before DateStart and left after
                // DateEnd matches no clause and is not counted.
                long itemCount = await WelteRoClient.Instance.GetCountOnly($"GeofenceEntryExits?$top=0&$count=true&$filter=vehicle/vehicleGroups/any(x: x/id eq {properties.SelectedVehicleGroup.Id}) and ((entryUtcTimestamp gt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and entryUtcTimestamp lt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}) or exitUtcTimestamp eq null or (exitUtcTimestamp gt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and exitUtcTimestamp lt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}))");
                properties.CurrentFact.ItemCount = itemCount;
            }

            if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_NOTIFICATIONS_UNREAD_ANYTIME)
            {
                // Unread means readUtcTimestamp is null; the selected date range is not applied.
                long itemCount = await WelteRoClient.Instance.GetCountOnly($"Notifications?$top=0&$count=true&$filter=vehicle/vehicleGroups/any(x: x/id eq {properties.SelectedVehicleGroup.Id}) and readUtcTimestamp eq null");
                properties.CurrentFact.ItemCount = itemCount;
            }

            if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_STATISTICS)
            {
                // No request is made; the count is a fixed constant.
                properties.CurrentFact.ItemCount = Constants.TotalStatisticsCount;
            }

        }

        /// <summary>
        /// Mirrors the vehicle group resolver but filters on vehicle_Id; it has no driving fact and
        /// adds the unit controller fact.
        /// </summary>
        private async Task ResolveForVehicle(FactStatisticProperties properties)
        {

            if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_TRIPS)
            {
                // Unlike the group version, this downloads the trips themselves, selecting only
                // distance and duration, because both must be summed; ItemCount is the length of
                // the returned list.
                var trips = await WelteRoClient.Instance.GetList<Trip>($"Trips?$format=json&$count=true&&utcStartDate={Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)}&utcEndDate={Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}&vehicle_Id={properties.SelectedVehicle.Id}&$select=distance,duration");

                properties.CurrentFact.ItemCount = trips.Count;

                // Builds two lines: summed distance followed by
                // TranslationManager.DistanceAbbreviation, then summed duration passed through
                // SecondsToDurationConverter with the invariant culture. Example: trips with
                // distances 12.5 and 7.5 and durations 600 and 1200 give a distance of 20 and hand
                // 1800 to the converter.
                properties.CurrentFact.ValueDescription = $"{AppResources.TotalDistance}: {trips.Sum(x => x.Distance)} {TranslationManager.DistanceAbbreviation}{Environment.NewLine}{AppResources.TotalDuration}: {new SecondsToDurationConverter().Convert(trips.Sum(x => x.Duration), null, null, CultureInfo.InvariantCulture) }";
            }

            if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_ALERTS)
            {
                // Same count-then-latest pair as for a group, but the filter compares vehicle_Id
                // directly instead of walking vehicleGroups.
                var count = await WelteRoClient.Instance.GetCountOnly($"Alerts?$format=json&$count=true&$top=0&$filter=vehicle_Id eq {properties.SelectedVehicle.Id} and eventUtcTimestamp gt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart) } and eventUtcTimestamp lt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}");
                properties.CurrentFact.ItemCount = count;

                var lastAlert = (await WelteRoClient.Instance.GetList<Alert>($"Alerts?$format=json&$top=1&$filter=vehicle_Id eq {properties.SelectedVehicle.Id} and eventUtcTimestamp gt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart) } and eventUtcTimestamp lt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}&$orderby=eventUtcTimestamp desc"))?.FirstOrDefault();

                if (lastAlert != null)
                {
                    properties.CurrentFact.ValueDescription = AppResources.LastAlert + ": " + lastAlert.EventType_Description + " - " + lastAlert.EventUtcTimestamp.ToUserDateTime().ToString(Constants.DateTimeFormat);
                }
                else
                {
                    properties.CurrentFact.ValueDescription = null;
                }

            }

            if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_EXCEPTIONS)
            {
                // Passes vehicle_Id as a query parameter next to the date window, with the same
                // exceptions filter for both requests.
                long count = await WelteRoClient.Instance.GetCountOnly($"Events?$format=json&$count=true&$top=0&utcStartDate={Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)}&utcEndDate={Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}&vehicle_Id={properties.SelectedVehicle.Id}&$filter={Constants.ExceptionsFilter}");
                properties.CurrentFact.ItemCount = count;
                var lastException = (await WelteRoClient.Instance.GetList<Event>($"Events?$format=json&$top=1&utcStartDate={Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)}&utcEndDate={Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}&vehicle_Id={properties.SelectedVehicle.Id}&$orderby=utcTimestamp desc&$filter={Constants.ExceptionsFilter}"))?.FirstOrDefault();

                if (lastException != null)
                {
                    properties.CurrentFact.ValueDescription = AppResources.LastException + ": " + lastException.EventType_Description + " - " + lastException.UtcTimestamp.ToUserDateTime().ToString(Constants.DateTimeFormat);

                }
                else
                {
                    properties.CurrentFact.ValueDescription = null;
                }
            }

            if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_PLACE_ENTRY_EXITS)
            {
                // Same entry/exit window rule as for a vehicle group, including open visits with
                // no exit.
                long itemCount = await WelteRoClient.Instance.GetCountOnly($"GeofenceEntryExits?$top=0&$count=true&$filter=vehicle_Id eq {properties.SelectedVehicle.Id} and ((entryUtcTimestamp gt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and entryUtcTimestamp lt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}) or exitUtcTimestamp eq null or (exitUtcTimestamp gt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and exitUtcTimestamp lt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}))");
                properties.CurrentFact.ItemCount = itemCount;
            }

            if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_LAST_KNOWN_POSITION)
            {
                // Counts the vehicle's last known positions with no date condition.
                long itemCount = await WelteRoClient.Instance.GetCountOnly($"LastKnownPositions?$top=0&$count=true&$filter=vehicle_Id eq {properties.SelectedVehicle.Id}");
                properties.CurrentFact.ItemCount = itemCount;
            }

            if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_NOTIFICATIONS_UNREAD_ANYTIME)
            {
                long itemCount = await WelteRoClient.Instance.GetCountOnly($"Notifications?$top=0&$count=true&$filter=vehicle_Id eq {properties.SelectedVehicle.Id} and readUtcTimestamp eq null");
                properties.CurrentFact.ItemCount = itemCount;
            }

            if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_STATISTICS)
            {
                properties.CurrentFact.ItemCount = Constants.TotalStatisticsCount;
            }

            // A single vehicle has one unit controller entry, so the count is set to 1 without a
            // request.
            if (properties.CurrentFact.Id == Constants.VEHICLE_FACT_UNIT_CONTROLLER)
            {
                properties.CurrentFact.ItemCount = 1;
            }
        }

        /// <summary>
        /// Handles only the entry/exit and plot fact Ids; any other Id leaves the fact as cleared.
        /// </summary>
        private async Task ResolveForPlaceGroup(FactStatisticProperties properties)
        {
            if (properties.CurrentFact.Id == Constants.PLACE_FACT_ENTRY_EXITS)
            {
                // The any() lambda matches records whose place belongs to the group; the window
                // rule is the same as for vehicles.
                long itemCount = await WelteRoClient.Instance.GetCountOnly($"GeofenceEntryExits?$top=0&$count=true&$filter=place/placeGroups/any(x: x/id eq {properties.SelectedPlaceGroup.Id}) and ((entryUtcTimestamp gt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and entryUtcTimestamp lt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}) or exitUtcTimestamp eq null or (exitUtcTimestamp gt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and exitUtcTimestamp lt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}))");
                properties.CurrentFact.ItemCount = itemCount;
            }

            if (properties.CurrentFact.Id == Constants.PLACE_FACT_PLOT)
            {
                // Counts the places in the group, with no date condition.
                long itemCount =
                    await WelteRoClient.Instance.GetCountOnly($"Places?$top=0&$count=true&$filter=placeGroups/any(x: x/id eq {properties.SelectedPlaceGroup.Id})");
                properties.CurrentFact.ItemCount = itemCount;
            }
        }

        /// <summary>
        /// Single-place counterpart of the place group resolver, filtering on place_Id.
        /// </summary>
        private async Task ResolveForPlace(FactStatisticProperties properties)
        {
            if (properties.CurrentFact.Id == Constants.PLACE_FACT_ENTRY_EXITS)
            {
                // Same entry, exit or open-visit window rule, limited to the one place.
                long itemCount = await WelteRoClient.Instance.GetCountOnly($"GeofenceEntryExits?$top=0&$count=true&$filter=place_Id eq {properties.SelectedPlace.Id} and ((entryUtcTimestamp gt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and entryUtcTimestamp lt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}) or exitUtcTimestamp eq null or (exitUtcTimestamp gt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and exitUtcTimestamp lt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}))");
                properties.CurrentFact.ItemCount = itemCount;
            }

            if (properties.CurrentFact.Id == Constants.PLACE_FACT_PLOT)
            {
                // One selected place gives a plot count of 1 without any request.
                properties.CurrentFact.ItemCount = 1;
            }
        }
    }
}
