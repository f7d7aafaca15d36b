/*
 * Supplies the places list of the main map list page with pages taken from the parent view model's
 * Places, sorted by Description. Places are matched by Id, so two wrappers of the same place count
 * as equal.
 */
using WelteRo.Models;
using JaldeVia.Test.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JaldeVia.Test.ViewModels
{
    public class MainMapListPagePlacesViewModel : ViewModelBaseForMainMapList<Place>
    {
        public MainMapListPagePlacesViewModel(MainMapListPageViewModel parentViewModel) : base(parentViewModel)
        {
        }

        /// <summary>
        /// Returns up to PAGE_SIZE places starting at offset skip; for example, skip 20 starts at
        /// the 21st place. It returns null, not an empty list, when none remain.
        /// </summary>
        protected override async Task<List<SelectableEntity<Place>>> GetEntitiesAsync(int skip)
        {
            // simulate web call
            await Task.Delay(10);

            // get current page
            var places = parentViewModel.Places.OrderBy(p => p.Description).Skip(skip).Take(PAGE_SIZE).ToList();
            if (places != null && places.Count > 0)
            {
                return places.Select(p => new SelectableEntity<Place>(p)).ToList();
            }

            // empty result, return null
            return null;
        }

        protected override bool AreEntitiesEqual(SelectableEntity<Place> first, SelectableEntity<Place> second)
        {
            return first.Entity.Id == second.Entity.Id;
        }
    }
}
