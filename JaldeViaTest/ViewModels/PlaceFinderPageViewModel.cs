/*
 * Fetches pages of places in the selected place group from the WelteRo API, filtered by search
 * text and sorted by description. One shared instance is exposed, and a non-null
 * SelectedPlaceGroup must be set before fetching.
 */
using WelteRo.ApiAccess;
using WelteRo.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaldeVia.Test.ViewModels
{
	public class PlaceFinderPageViewModel : ViewModelBaseWithInfiniteScrollAndSearchText<Place>
	{
		static PlaceFinderPageViewModel instance;
		static public PlaceFinderPageViewModel Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PlaceFinderPageViewModel();
				}
				return instance;
			}
		}

		PlaceGroup selectedPlaceGroup = null;
		public PlaceGroup SelectedPlaceGroup
		{
			get => selectedPlaceGroup;
			set
			{
				SetField(ref selectedPlaceGroup, value);
				// Setting the group to null does not call RefreshData, because fetching throws
				// without a group.
				if (value != null)
				{
					RefreshData();
				}
			}
		}

		private PlaceFinderPageViewModel()
		{
		}

		protected override async Task<List<Place>> GetEntitiesAsync(int skip)
		{
			if (SelectedPlaceGroup == null) throw new Exception("No Ppace group selected");
			// Quotes are doubled for an OData string literal (O'Neil becomes O''Neil), then
			// URL-escaped, and joined to the group filter with "and".
			var searchString = string.IsNullOrWhiteSpace(SearchText) ? "" : " and contains(description, '" + Uri.EscapeDataString(SearchText.Replace("'", "''")) + "')";

			return await WelteRoClient.Instance.GetList<Place>("Places?$format=json&$filter=placeGroups/any(x: x/id eq " + SelectedPlaceGroup.Id + ")" + searchString + "&$orderby=description&$skip=" + skip + "&$top=" + PAGE_SIZE);
		}

		protected override bool AreEntitiesEqual(Place first, Place second)
		{
			return first.Id == second.Id;
		}
	}
}
