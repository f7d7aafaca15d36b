/*
 * Builds paged OData requests for place entry/exit records behind a fact statistic. FactMode picks
 * the filter: a vehicle group, a single vehicle, a place group, or otherwise a single place. Every
 * branch uses the same time window from DateTimeMode and the same optional text search over
 * vehicle and place descriptions. Each branch sorts by entry time, newest first, and pages with
 * skip and PAGE_SIZE. Records are matched by Id alone.
 */
using WelteRo.ApiAccess;
using WelteRo.Models;
using JaldeVia.Test.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaldeVia.Test.ViewModels
{
    public class PlaceEntryExitsFactListPageViewModel : ViewModelBaseWithInfiniteScrollAndSearchText<GeofenceEntryExit>
    {
        private FactStatisticProperties properties;

        public PlaceEntryExitsFactListPageViewModel(FactStatisticProperties properties)
        {
            this.properties = properties;
        }

        protected override async Task<List<GeofenceEntryExit>> GetEntitiesAsync(int skip)
        {
            // Single quotes are doubled to stay inside the OData literal, then the text is
            // percent-encoded; null search text gives null here and no filter below.
            string escapedSearchText = SearchText == null ? null : Uri.EscapeDataString(SearchText.Replace("'", "''"));
            // The leading "and" joins this after the closing parenthesis of the main filter, so it
            // narrows every branch; whitespace-only text adds nothing.
            string TextSearchFilter = string.IsNullOrWhiteSpace(SearchText) ? "" : $"and (contains(vehicle_Description, '{escapedSearchText}') or contains(place_Description, '{escapedSearchText}'))";

            if (properties.FactMode == Common.Constants.FACT_MODE_VEHICLE_GROUP)
            {
                // The first three modes check their selection and throw an exception naming the
                // missing choice when it is null.
                if (properties.SelectedVehicleGroup == null)
                {
                    throw new Exception("Vehicle group not selected!");
                }
                // A record falls in the window when it entered between DateStart and DateEnd, has
                // no exit yet, or exited between them, with both bounds exclusive. A stay that
                // entered before DateStart and left after DateEnd meets none of these and is left
                // out. A record still open from long ago is always included.
                return await WelteRoClient.Instance.GetList<GeofenceEntryExit>(
                        $"GeofenceEntryExits?$filter=(vehicle/vehicleGroups/any(x: x/id eq {properties.SelectedVehicleGroup.Id})" +
                        $" and ((entryUtcTimestamp gt {Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and entryUtcTimestamp lt {Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)})" +
                        $" or exitUtcTimestamp eq null or (exitUtcTimestamp gt {Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and exitUtcTimestamp lt {Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}))) {TextSearchFilter}" +
                        $"&$orderby=entryUtcTimestamp desc" +
                        $"&$skip={skip}&$top={PAGE_SIZE}");

            }
            else if (properties.FactMode == Common.Constants.FACT_MODE_SINGLE_VEHICLE)
            {
                // Same window and paging as the group branch, narrowed to one vehicle by its Id.
                if (properties.SelectedVehicle == null)
                {
                    throw new Exception("Vehicle not selected!");
                }
                return await WelteRoClient.Instance.GetList<GeofenceEntryExit>(
                    $"GeofenceEntryExits?$filter=(vehicle_Id eq {properties.SelectedVehicle.Id}" +
                    $" and ((entryUtcTimestamp gt {Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and entryUtcTimestamp lt {Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)})" +
                    $" or exitUtcTimestamp eq null or (exitUtcTimestamp gt {Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and exitUtcTimestamp lt {Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}))) {TextSearchFilter}" +
                    $"&$orderby=entryUtcTimestamp desc" +
                    $"&$skip={skip}&$top={PAGE_SIZE}");

            }
            else if (properties.FactMode == Common.Constants.FACT_MODE_PLACE_GROUP)
            {
                // Filters by place membership in the selected group instead of by vehicle.
                if (properties.SelectedPlaceGroup == null)
                {
                    throw new Exception("Place group not selected!");
                }
                return await WelteRoClient.Instance.GetList<GeofenceEntryExit>(
                    $"GeofenceEntryExits?$filter=(place/placeGroups/any(x: x/id eq {properties.SelectedPlaceGroup.Id})" +
                    $" and ((entryUtcTimestamp gt {Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and entryUtcTimestamp lt {Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)})" +
                    $" or exitUtcTimestamp eq null or (exitUtcTimestamp gt {Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and exitUtcTimestamp lt {Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}))) {TextSearchFilter}" +
                    $"&$orderby=entryUtcTimestamp desc" +
                    $"&$skip={skip}&$top={PAGE_SIZE}");

            }
            else
            {
                // Reached for every FactMode not matched above and filters by the single
                // SelectedPlace.
                return await WelteRoClient.Instance.GetList<GeofenceEntryExit>(
                    $"GeofenceEntryExits?$filter=(place_Id eq {properties.SelectedPlace.Id}" +
                    $" and ((entryUtcTimestamp gt {Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and entryUtcTimestamp lt {Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)})" +
                    $" or exitUtcTimestamp eq null or (exitUtcTimestamp gt {Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and exitUtcTimestamp lt {Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}))) {TextSearchFilter}" +
                    $"&$orderby=entryUtcTimestamp desc" +
                    $"&$skip={skip}&$top={PAGE_SIZE}");
            }

        }

        /// <summary>
        /// Two records count as the same when their Ids match, whatever their other fields hold.
        /// </summary>
        protected override bool AreEntitiesEqual(GeofenceEntryExit first, GeofenceEntryExit second)
        {
            return first.Id == second.Id;
        }
    }
}
