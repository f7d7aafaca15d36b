/*
 * Supplies pages of vehicles from the selected vehicle group, optionally narrowed by search text,
 * to an infinitely scrolling list. Each page request builds an OData query for the Vehicles
 * endpoint from the group, the search text, the skip count and PAGE_SIZE. One shared instance is
 * exposed through Instance.
 */
using WelteRo.ApiAccess;
using WelteRo.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaldeVia.Test.ViewModels
{
	public class VehicleFinderPageViewModel : ViewModelBaseWithInfiniteScrollAndSearchText<Vehicle>
	{
		VehicleGroup selectedVehicleGroup;
		/// <summary>
		/// The field is set before RefreshData is called, so GetEntitiesAsync reads the new group
		/// from then on.
		/// </summary>
		public VehicleGroup SelectedVehicleGroup { get => selectedVehicleGroup; set { SetField(ref selectedVehicleGroup, value); RefreshData(); } }

		static VehicleFinderPageViewModel instance;
		public static VehicleFinderPageViewModel Instance
		{
			get
			{
				if (instance == null)
					instance = new VehicleFinderPageViewModel();
				return instance;
			}
		}

		/// <summary>
		/// Private, so Instance is the only way to get one; it is created on first access.
		/// </summary>
		private VehicleFinderPageViewModel()
		{
		}

		protected override async Task<List<Vehicle>> GetEntitiesAsync(int skip)
		{
			// Querying before a group is chosen throws instead of returning an unfiltered list.
			if (SelectedVehicleGroup == null)
				throw new Exception("No vehicle group selected");

			// Doubling single quotes keeps the search text inside the OData string literals; URI
			// escaping keeps characters such as & and # inside the query string.
			var escapedSearchText = SearchText == null ? null : Uri.EscapeDataString(SearchText.Replace("'", "''"));
			// Null or whitespace text adds no clause; otherwise a vehicle matches if any of the
			// three fields contains the text.
			var searchFilter = string.IsNullOrWhiteSpace(SearchText) ? "" : $"and (contains(description, '{escapedSearchText}') or contains(unit_Description, '{escapedSearchText}') or contains(registration, '{escapedSearchText}'))";
			return await WelteRoClient.Instance.GetList<Vehicle>($"Vehicles?$format=json&$select=ignitionOn,description,registration,odometer,vin,unit_Description,lastKnownEventUtcTimestamp,id,description,vehicleIcon&$orderby=description&$filter=vehicleGroups/any(x: x/id eq {SelectedVehicleGroup.Id}){searchFilter}&$skip={skip}&$top={PAGE_SIZE}");
		}

		protected override bool AreEntitiesEqual(Vehicle first, Vehicle second)
		{
			// Two vehicles count as equal when their Id values match.
			return first.Id == second.Id;
		}
	}
}
