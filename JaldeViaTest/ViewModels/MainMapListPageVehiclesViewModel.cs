/*
 * Supplies the vehicles list of the main map list page with pages of the parent's last known
 * positions, newest UtcTimestamp first, and matches vehicles by Vehicle_Id. It also keeps loaded
 * rows current: the parent's tracking handler replaces entries in Vehicles on each live update,
 * and for each replaced position the matching row in Entities is swapped for a new wrapper.
 */
using WelteRo.Models;
using JaldeVia.Test.Models;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;

namespace JaldeVia.Test.ViewModels
{
    public class MainMapListPageVehiclesViewModel : ViewModelBaseForMainMapList<LastKnownPosition>
    {
        public MainMapListPageVehiclesViewModel(MainMapListPageViewModel parentViewModel) : base(parentViewModel)
        {
            // The handler is attached to the collection instance that Vehicles holds at this
            // moment, so it only hears changes made to that instance.
            parentViewModel.Vehicles.CollectionChanged += Vehicles_CollectionChanged;
        }

        /// <summary>
        /// Only Replace actions are handled; adds, removes and resets are ignored. New positions
        /// for vehicles that are not yet loaded into Entities are skipped.
        /// </summary>
        private void Vehicles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if(e.Action == NotifyCollectionChangedAction.Replace)
            {
                if(e.NewItems != null && e.NewItems.Count > 0)
                {
                    foreach(LastKnownPosition newItem in e.NewItems)
                    {
                        var itemInEntities = Entities.FirstOrDefault(v => v.Entity.Vehicle_Id == newItem.Vehicle_Id);
                        if(itemInEntities != null)
                        {
                            var index = Entities.IndexOf(itemInEntities);
                            // The replacement wrapper copies IsSelected and IsSelectionModeEnabled
                            // from the old row, so the row keeps its selection state across
                            // position updates.
                            if (index >= 0)
                            {
                                // Because SelectableEntity is implementing INotifyPropertyChanged
                                // there is a chance that some view is not correctly decrypting the ISelectable interface and crashes.
                                Entities[index] = new SelectableEntity<LastKnownPosition>(newItem) { IsSelected = itemInEntities.IsSelected, IsSelectionModeEnabled = itemInEntities.IsSelectionModeEnabled };
                            }
                        }
                    }
                }
            }
        }

        protected override async Task<List<SelectableEntity<LastKnownPosition>>> GetEntitiesAsync(int skip)
        {
            // simulate web call
            await Task.Delay(10);

            // get current page
            var vehicles = parentViewModel.Vehicles.OrderByDescending(v => v.UtcTimestamp).Skip(skip).Take(PAGE_SIZE).ToList();
            if (vehicles != null && vehicles.Count > 0)
            {
                return vehicles.Select(v => new SelectableEntity<LastKnownPosition>(v)).ToList();
            }

            // empty result, return null
            return null;
        }

        protected override bool AreEntitiesEqual(SelectableEntity<LastKnownPosition> first, SelectableEntity<LastKnownPosition> second)
        {
            return first.Entity.Vehicle_Id == second.Entity.Vehicle_Id;
        }
    }
}
