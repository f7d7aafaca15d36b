/*
 * Builds one page of an OData query for the notification list behind a fact statistic. Only the
 * unread-notifications fact is supported. It filters unread notifications by the selected vehicle
 * group or vehicle, adds an optional text search over vehicle description and message, and sorts
 * newest first.
 */
using WelteRo.ApiAccess;
using WelteRo.Models;
using JaldeVia.Test.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaldeVia.Test.ViewModels
{
    public class NotificationsFactListPageViewModel : ViewModelBaseWithInfiniteScrollAndSearchText<Notification>
    {
        private FactStatisticProperties properties;

        public NotificationsFactListPageViewModel(FactStatisticProperties properties)
        {
            this.properties = properties;
        }

        protected override async Task<List<Notification>> GetEntitiesAsync(int skip)
        {
            string query = "";

            // Single quotes are doubled for the OData string literal and the result is
            // percent-encoded for the URL, so O'Neil becomes O''Neil before encoding.
            string escapedSearchText = SearchText == null ? null : Uri.EscapeDataString(SearchText.Replace("'", "''"));
            // Begins with "and" so it can follow the readUtcTimestamp condition; blank or
            // whitespace-only search text adds nothing.
            string TextSearchFilter = string.IsNullOrWhiteSpace(SearchText) ? "" : $"and (contains(vehicle_Description, '{escapedSearchText}') or contains(message, '{escapedSearchText}'))";

            //Notifications menu based on selected fact
            if (properties.CurrentFact.Id == Common.Constants.VEHICLE_GROUP_FACT_NOTIFICATIONS_UNREAD_ANYTIME)
            {
                // Any mode other than vehicle group is treated as a single vehicle.
                if (properties.FactMode == Common.Constants.FACT_MODE_VEHICLE_GROUP)
                {
                    query =
                       $"Notifications?$count=false&$filter=vehicle/vehicleGroups/any(x: x/id eq {properties.SelectedVehicleGroup.Id}) and readUtcTimestamp eq null {TextSearchFilter}&$orderby=utcTimestamp desc";
                }
                else
                { 
                    query = $"Notifications?$count=false&$filter=vehicle_Id eq {properties.SelectedVehicle.Id} and readUtcTimestamp eq null {TextSearchFilter}&$orderby=utcTimestamp desc";
                }
            }
            else
            {
                throw new Exception("Unsupported notification fact");
            }

            // skip is the number of rows already loaded, so a skip of 40 asks for the next
            // PAGE_SIZE rows after the first 40.
            query += $"&$skip={skip}&$top={PAGE_SIZE}";

            return await WelteRoClient.Instance.GetList<Notification>(query);
        }

        protected override bool AreEntitiesEqual(Notification first, Notification second)
        {
            // Records are matched by Id alone; their other fields are ignored.
            return first.Id == second.Id;
        }
    }
}
