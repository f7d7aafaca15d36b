/*
 * Fetches pages of place groups (id, description, place count) from the WelteRo API, sorted by
 * description and optionally filtered by search text.
 */
using WelteRo.ApiAccess;
using WelteRo.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaldeVia.Test.ViewModels
{
	public class PlaceGroupFinderPageViewModel : ViewModelBaseWithInfiniteScrollAndSearchText<PlaceGroup>
	{
		static PlaceGroupFinderPageViewModel instance;
		static public PlaceGroupFinderPageViewModel Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PlaceGroupFinderPageViewModel();
				}
				return instance;
			}
		}

		public PlaceGroupFinderPageViewModel()
		{
			// The public constructor calls RefreshData at once, so creating an instance starts a
			// load.
			RefreshData();
		}

		protected override async Task<List<PlaceGroup>> GetEntitiesAsync(int skip)
		{
			// Here the search is the only filter, so it opens its own $filter parameter instead of
			// joining with "and".
			var searchString = string.IsNullOrWhiteSpace(SearchText) ? "" : "&$filter=contains(description, '" + Uri.EscapeDataString(SearchText.Replace("'", "''")) + "')";
			return await WelteRoClient.Instance.GetList<PlaceGroup>("PlaceGroups?$select=id,description,placeCount&$orderby=description" + searchString + "&$skip=" + skip + "&$top=" + PAGE_SIZE);
		}

		protected override bool AreEntitiesEqual(PlaceGroup first, PlaceGroup second)
		{
			return first.Id == second.Id;
		}
	}
}
