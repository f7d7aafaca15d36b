/*
 * Pages the parent view model's in-memory Exceptions for the main map list, newest first by
 * UtcTimestamp, wrapping each event in a SelectableEntity. Entries are compared by the Id of the
 * wrapped event. A selected item is mapped to a map entity through the parent view model, so the
 * map can react to a choice made in the list.
 */
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

using JaldeVia.Test.Models;
using WelteRo.Models;

using Common;

namespace JaldeVia.Test.ViewModels
{
    public class MainMapListPageExceptionsViewModel : ViewModelBaseForMainMapList<Event>
    {
        public MainMapListPageExceptionsViewModel(MainMapListPageViewModel parentViewModel)
            : base(parentViewModel)
        {
		}

        protected async override Task<List<SelectableEntity<Event>>> GetEntitiesAsync(int skip)
        {
            // Awaiting the delay means the rest of the method runs after a yield rather than
            // synchronously.
            await Task.Delay(10);

            var results = parentViewModel.Exceptions
                .OrderByDescending(e => e.UtcTimestamp)
                .Skip(skip)
                .Take(PAGE_SIZE)
                .ToList();

            // When skip is at or past the number of exceptions, null is returned instead of an
            // empty list.
            if (results != null && results.Count > 0)
            {
                return results.Select(e => new SelectableEntity<Event>(e)).ToList();
            }

            return null;
        }

        protected override bool AreEntitiesEqual(SelectableEntity<Event> first, SelectableEntity<Event> second)
        {
            return first.Entity.Id == second.Entity.Id;
        }

        /// <summary>
        /// The item is looked up as a plain Event through the parent view model. Any other object,
        /// including null, gives null.
        /// </summary>
        protected override IPlottableEntity GetPlottableEntityFromSelectedItem(object selectedItem)
        {
            var selectedException = selectedItem as Event;
            if (selectedException != null)
            {
                return parentViewModel.GetExceptionEventListByEvent(selectedException);
            }

            return null;
        }
    }
}
