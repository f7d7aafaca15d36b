/*
 * Supplies pages of exception events to the infinite-scroll base class, newest first, for the
 * selected vehicle group or vehicle within the date range. The list can be narrowed by a substring
 * match on the vehicle description. In group mode the vehicle group id is sent. In every other
 * mode the single vehicle id is sent. The request is built as an OData query with $skip and $top,
 * and paged entries are compared by Id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using WelteRo.ApiAccess;
using WelteRo.Models;

using Common;

using JaldeVia.Test.Models;
using JaldeVia.Test.Resources;

namespace JaldeVia.Test.ViewModels
{
    public class ExceptionsFactListPageViewModel : ViewModelBaseWithInfiniteScrollAndSearchText<Event>
    {
        #region private members
        private readonly FactStatisticProperties _properties;
        #endregion

        #region constructor
        public ExceptionsFactListPageViewModel(FactStatisticProperties properties)
        {
            _properties = properties;
        }
        #endregion

        protected async override Task<List<Event>> GetEntitiesAsync(int skip)
        {
            // Blank search text adds no clause. Otherwise single quotes are doubled for the OData
            // string literal and the result is URL-escaped, so "a b" becomes a%20b. The clause
            // begins with "and" so it follows the parenthesized exceptions filter.
            string exceptionSearchTextFilter = string.IsNullOrWhiteSpace(SearchText)
                ? ""
                : $"and contains(vehicle_Description, '{Uri.EscapeDataString(SearchText.Replace("'", "''"))}')";

            // A missing selection throws instead of sending a query without an id.
            if (_properties.FactMode == Constants.FACT_MODE_VEHICLE_GROUP)
            {
                if (_properties.SelectedVehicleGroup == null)
                {
                    throw new Exception("Vehicle group not selected!");
                }

                // Both start and end dates are always sent here, unlike the open-ended range on
                // the driving map. The skip offset and PAGE_SIZE set the window of the page.
                return await WelteRoClient.Instance.GetList<Event>(
                    $"Events?$format=json&$orderby=utcTimestamp desc&" +
                    $"utcStartDate={Helpers.GetODataDateString(_properties.DateTimeMode.DateTimeRange.DateStart)}&" +
                    $"utcEndDate={Helpers.GetODataDateString(_properties.DateTimeMode.DateTimeRange.DateEnd)}&" +
                    $"vehicleGroup_Id={_properties.SelectedVehicleGroup.Id}&" +
                    $"$filter=({Constants.ExceptionsFilter}) {exceptionSearchTextFilter}&" +
                    $"$skip={skip}&" +
                    $"$top={PAGE_SIZE}");
            }

            if (_properties.SelectedVehicle == null)
            {
                throw new Exception("Vehicle not selected!");
            }

            return await WelteRoClient.Instance.GetList<Event>(
                $"Events?$format=json&$orderby=utcTimestamp desc&" +
                $"utcStartDate={Helpers.GetODataDateString(_properties.DateTimeMode.DateTimeRange.DateStart)}&" +
                $"utcEndDate={Helpers.GetODataDateString(_properties.DateTimeMode.DateTimeRange.DateEnd)}&" +
                $"vehicle_Id={_properties.SelectedVehicle.Id}&" +
                $"$filter=({Constants.ExceptionsFilter}) {exceptionSearchTextFilter}&" +
                $"$skip={skip}&" +
                $"$top={PAGE_SIZE}");
        }

        /// <summary>
        /// Two events count as the same entry when their Id values match.
        /// </summary>
        protected override bool AreEntitiesEqual(Event first, Event second)
        {
            return first.Id == second.Id;
        }
    }
}
