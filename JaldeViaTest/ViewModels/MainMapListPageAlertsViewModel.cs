/*
 * Pages the parent view model's in-memory Alerts for the main map list, newest first by event
 * timestamp, wrapping each alert in a SelectableEntity. Entries are compared by the Id of the
 * wrapped alert.
 */
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

using JaldeVia.Test.Models;
using WelteRo.Models;
using Common;

namespace JaldeVia.Test.ViewModels
{
    public class MainMapListPageAlertsViewModel : ViewModelBaseForMainMapList<Alert>
    {
        public MainMapListPageAlertsViewModel(MainMapListPageViewModel parentViewModel)
            : base(parentViewModel)
        {
        }

        protected async override Task<List<SelectableEntity<Alert>>> GetEntitiesAsync(int skip)
        {
            // Awaiting the delay means the rest of the method runs after a yield rather than
            // synchronously.
            await Task.Delay(10);

            var results = parentViewModel.Alerts
                .OrderByDescending(a => a.EventUtcTimestamp)
                .Skip(skip)
                .Take(PAGE_SIZE)
                .ToList();

            // ToList never returns null, so only the count matters. When skip is at or past the
            // number of alerts, null is returned instead of an empty list.
            if (results != null && results.Count > 0)
            {
                return results.Select(a => new SelectableEntity<Alert>(a)).ToList();
            }

            return null;
        }

        protected override bool AreEntitiesEqual(SelectableEntity<Alert> first, SelectableEntity<Alert> second)
        {
            return first.Entity.Id == second.Entity.Id;
        }
    }
}
