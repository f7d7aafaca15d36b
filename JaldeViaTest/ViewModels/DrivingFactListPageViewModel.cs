using WelteRo.ApiAccess;
using WelteRo.Models;
using JaldeVia.Test.Models;
using System.Linq;
using System.Threading.Tasks;

namespace JaldeVia.Test.ViewModels
{
    /// <summary>
    /// Lists the latest position of each vehicle from a shared collection, searched and paged
    /// locally.
    /// </summary>
    public class DrivingFactListPageViewModel : ViewModelBaseWithInfiniteScrollAndSearchText<LastKnownPosition>
    {
        private System.Collections.ObjectModel.ObservableCollection<LastKnownPosition> vehiclePositions;

        public DrivingFactListPageViewModel(FactStatisticProperties properties, System.Collections.ObjectModel.ObservableCollection<LastKnownPosition> vehiclePositions)
        {
            this.vehiclePositions = vehiclePositions;

            this.vehiclePositions.CollectionChanged += async (sender, e) =>
            {
                // Replace events are skipped, so position updates in place do not reload the list;
                // adds and removals do. The reset of the map's reload is skipped too: its list reload,
                // still running when the adds come, would end empty after theirs and stop the list.
                if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Replace && e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                {
                    await RefreshData();
                }
            };
        }

        protected override async Task<System.Collections.Generic.List<LastKnownPosition>> GetEntitiesAsync(int skip)
        {
            // Keeps the method asynchronous though the work is local.
            await Task.Delay(10);

            // A copy is taken so ordering and filtering never change the shared collection.
            var list = new System.Collections.Generic.List<LastKnownPosition>(vehiclePositions);

            // Order
            list = list.OrderByDescending(v => v.UtcTimestamp).ToList();

            // Filter
            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                list = list.Where(x => x.Vehicle_Description.ToLower().Contains(SearchText.ToLower())).ToList();
            }

            // Pages of twenty; for example skip 40 returns items 41 to 60 of the filtered list.
            return list.Skip(skip).Take(PAGE_SIZE).ToList();
        }

        protected override bool AreEntitiesEqual(LastKnownPosition first, LastKnownPosition second)
        {
            // One entry per vehicle, so positions are matched by vehicle rather than by timestamp.
            return first.Vehicle_Id == second.Vehicle_Id;
        }
    }
}
