/*
 * Supplies the trips list of the main map list page with pages of the parent's Trips, newest
 * StartUtcTimestamp first, and matches trips by Id. A selected trip is turned into the parent's
 * EventList for that trip so it can be plotted.
 */
using Common;
using WelteRo.Models;
using JaldeVia.Test.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JaldeVia.Test.ViewModels
{
    public class MainMapListPageTripsViewModel : ViewModelBaseForMainMapList<Trip>
    {
        public MainMapListPageTripsViewModel(MainMapListPageViewModel parentViewModel) : base(parentViewModel)
        {
        }

        protected override async Task<List<SelectableEntity<Trip>>> GetEntitiesAsync(int skip)
        {
            // simulate web call
            await Task.Delay(10);

            // get current page
            var trips = parentViewModel.Trips.OrderByDescending(t => t.StartUtcTimestamp).Skip(skip).Take(PAGE_SIZE).ToList();
            if (trips != null && trips.Count > 0)
            {
                return trips.Select(t => new SelectableEntity<Trip>(t)).ToList();
            }

            // empty result, return null
            return null;
        }

        protected override bool AreEntitiesEqual(SelectableEntity<Trip> first, SelectableEntity<Trip> second)
        {
            return first.Entity.Id == second.Entity.Id;
        }

        /// <summary>
        /// Anything that is not a Trip yields null. A Trip with no EventList whose ParentTripId
        /// matches also gets null from the parent lookup.
        /// </summary>
        protected override IPlottableEntity GetPlottableEntityFromSelectedItem(object selectedItem)
        {
            var trip = selectedItem as Trip;
            if (trip != null)
            {
                return parentViewModel.GetEventListForTrip(trip);
            }
            return null;
        }
    }
}
