/*
 * Provides one shared, lazily created view model that loads vehicle groups page by page from the
 * API, with optional text search handled through the base class. The private constructor starts
 * the first load, and each later page request sends an ordered, optionally filtered query.
 */
using WelteRo.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WelteRo.ApiAccess;

namespace JaldeVia.Test.ViewModels
{
    public class VehicleGroupFinderPageViewModel : ViewModelBaseWithInfiniteScrollAndSearchText<VehicleGroup>
    {
        private static VehicleGroupFinderPageViewModel instance;

        public static VehicleGroupFinderPageViewModel Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new VehicleGroupFinderPageViewModel();
                }
                return instance;
            }
        }

        private VehicleGroupFinderPageViewModel()
        {
            RefreshData();
        }

        protected override async Task<List<VehicleGroup>> GetEntitiesAsync(int skip)
        {
            // Blank search text adds no filter; otherwise quotes are doubled before URL-escaping,
            // so O'Neil becomes O''Neil.
            var searchFilter = string.IsNullOrWhiteSpace(SearchText) ? "" : $"&$filter=contains(description, '{Uri.EscapeDataString(SearchText.Replace("'", "''"))}')";
            return await WelteRoClient.Instance.GetList<VehicleGroup>($"VehicleGroups?$orderby=isFavourite desc, isAll desc, description{searchFilter}&$skip={skip}&$top={PAGE_SIZE}");
        }

        protected override bool AreEntitiesEqual(VehicleGroup first, VehicleGroup second)
        {
            // Groups match by Id alone, whatever their other fields.
            return first.Id == second.Id;
        }
    }
}
