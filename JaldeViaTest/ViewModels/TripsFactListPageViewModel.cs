/*
 * Loads trips one page at a time, newest first, for the selected vehicle or vehicle group within
 * the properties' date range, with an optional text search. Each page is requested with $skip and
 * $top from the base class's paging. Every returned trip gets flags marking whether its start and
 * end location descriptions are filled.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WelteRo.ApiAccess;
using WelteRo.Models;
using JaldeVia.Test.Models;

namespace JaldeVia.Test.ViewModels
{
    public class TripsFactListPageViewModel : ViewModelBaseWithInfiniteScrollAndSearchText<Trip>
    {
        private FactStatisticProperties properties;

        public FactStatisticProperties Properties
        {
            get => properties;
            private set => SetField(ref properties, value);
        }

        public TripsFactListPageViewModel(FactStatisticProperties properties)
        {
            Properties = properties;
        }

        protected override async Task<List<Trip>> GetEntitiesAsync(int skip)
        {
            // Single quotes are doubled so the text stays inside the OData string literal, and
            // then the whole value is URL-escaped; for example, O'Hara becomes O''Hara before
            // escaping.
            var escapedSearchText = SearchText == null ? null : Uri.EscapeDataString(SearchText.Replace("'", "''"));
            // Null, empty or whitespace-only search text adds no filter. Otherwise a trip matches
            // when the text occurs in its vehicle description, start location description or end
            // location description.
            var searchTextAddition = string.IsNullOrWhiteSpace(SearchText) ? "" : "&$filter=(" +
                                                            $"contains(vehicle_Description, '{escapedSearchText}')" +
                                                            $" or " +
                                                            $"contains(startLocationDescription, '{escapedSearchText}')" +
                                                            $" or " +
                                                            $"contains(endLocationDescription, '{escapedSearchText}')" +
                                                        ")";

            // Only the vehicle-group mode filters by vehicleGroup_Id. Every other FactMode takes
            // the single-vehicle branch and needs SelectedVehicle.
            if (Properties.FactMode == Common.Constants.FACT_MODE_VEHICLE_GROUP)
            {
                if (Properties.SelectedVehicleGroup == null)
                {
                    throw new Exception("Vehicle group not selected!");
                }

                var result = await WelteRoClient.Instance.GetList<Trip>($"Trips?$format=json&$orderby=startUtcTimestamp desc&utcStartDate={Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)}&utcEndDate={Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}&vehicleGroup_Id={Properties.SelectedVehicleGroup.Id}&$skip={skip}&$top={PAGE_SIZE}{searchTextAddition}");
                CheckIfLocationsHaveValues(result);
                return result;
            }
            else
            {
                if (Properties.SelectedVehicle == null)
                {
                    throw new Exception("Vehicle group not selected!");
                }

                var result = await WelteRoClient.Instance.GetList<Trip>($"Trips?$format=json&$orderby=startUtcTimestamp desc&utcStartDate={Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)}&utcEndDate={Common.Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)}&vehicle_Id={Properties.SelectedVehicle.Id}&$skip={skip}&$top={PAGE_SIZE}{searchTextAddition}");
                CheckIfLocationsHaveValues(result);
                return result;
            }
        }

        /// <summary>
        /// Only ever sets the two flags to true, and only for non-empty descriptions; a trip with
        /// an empty description keeps whatever flag value it already had. A null list is accepted
        /// and left alone.
        /// </summary>
        private static void CheckIfLocationsHaveValues(List<Trip> trips)
        {
            if (trips == null)
                return;

            foreach (var trip in trips)
            {
                if (!string.IsNullOrEmpty(trip.StartLocationDescription))
                    trip.StartLocationDescriptionHasValue = true;

                if (!string.IsNullOrEmpty(trip.EndLocationDescription))
                    trip.EndLocationDescriptionHasValue = true;
            }
        }

        protected override bool AreEntitiesEqual(Trip first, Trip second)
        {
            // Trips count as the same entity when their Ids match.
            return first.Id == second.Id;
        }
    }
}
