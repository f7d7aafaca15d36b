/*
 * Builds the paged, searchable alert list shown for a fact statistic by querying the Alerts OData
 * endpoint. The infinite-scroll base class calls GetEntitiesAsync with a skip offset, and
 * AreEntitiesEqual lets it match alerts by Id. The injected properties choose between one vehicle
 * group and one vehicle, and they also supply the date range.
 */
using Common;
using WelteRo.ApiAccess;
using WelteRo.Models;
using JaldeVia.Test.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaldeVia.Test.ViewModels
{
    public class AlertsFactListPageViewModel : ViewModelBaseWithInfiniteScrollAndSearchText<Alert>
    {
        private FactStatisticProperties properties;

        public AlertsFactListPageViewModel(FactStatisticProperties properties)
        {
            this.properties = properties;
        }

        protected override async Task<List<Alert>> GetEntitiesAsync(int skip)
        {
            // Single quotes are doubled so the text stays inside the OData string literal, so
            // O'Neil becomes O''Neil. The result is then percent-escaped because it is placed
            // inside the query URL.
            string searchText = string.IsNullOrWhiteSpace(SearchText) ? "" : Uri.EscapeDataString(SearchText.Replace("'", "''"));
            // Starts with "and" so it can be appended after the date clauses. It is empty when
            // there is no search text, which leaves the filter unchanged.
            string subQuery = string.IsNullOrWhiteSpace(SearchText) ? "" : $"and (contains(vehicle_Description, '{searchText}') or contains(eventType_Description, '{searchText}'))";
            string baseUrl = "Alerts?$format=json&$orderby=eventUtcTimestamp desc";

            // Any mode other than the vehicle-group constant is treated as single-vehicle mode.
            if (properties.FactMode == Constants.FACT_MODE_VEHICLE_GROUP)
            {
                if (properties.SelectedVehicleGroup == null)
                {
                    throw new Exception("Vehicle group not selected!");
                }

                // Matches alerts whose vehicle belongs to the group. Both date bounds use gt and
                // lt, so they are exclusive. skip and PAGE_SIZE select one page, newest first.
                return await WelteRoClient.Instance.GetList<Alert>($"{baseUrl}&$filter=vehicle/vehicleGroups/any(x: x/id eq {properties.SelectedVehicleGroup.Id}) and eventUtcTimestamp gt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and eventUtcTimestamp lt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)} {subQuery}&$skip={skip}&$top={PAGE_SIZE}");
            }
            else
            {
                if (properties.SelectedVehicle == null)
                {
                    throw new Exception("Vehicle not selected!");
                }

                return await WelteRoClient.Instance.GetList<Alert>($"{baseUrl}&$filter=vehicle_Id eq {properties.SelectedVehicle.Id} and eventUtcTimestamp gt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateStart)} and eventUtcTimestamp lt {Helpers.GetODataDateString(properties.DateTimeMode.DateTimeRange.DateEnd)} {subQuery}&$skip={skip}&$top={PAGE_SIZE}");
            }
        }

        /// <summary>
        /// Alerts count as the same entity when their Id matches, whatever their other fields hold.
        /// </summary>
        protected override bool AreEntitiesEqual(Alert first, Alert second)
        {
            return first.Id == second.Id;
        }
    }
}
