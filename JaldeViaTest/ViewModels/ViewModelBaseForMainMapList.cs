/*
 * Base for list views nested in the main map/list page, where each row wraps an entity in a
 * selectable wrapper. The constructor registers the instance as the parent's current nested view
 * model, reloads its data whenever the parent raises its object-removed event, and takes the
 * parent's selection mode. That mode is pushed onto every row when it changes and whenever the row
 * collection changes. Tapping a row either toggles its selection and updates the parent's "at
 * least one selected" flag, or zooms the shared map view model to the entity; removal sends the
 * selected entities to that map view model.
 */
using JaldeVia.Test.Interfaces;
using JaldeVia.Test.Models;
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Specialized;
using WelteRo.Models;
using Plugin.Connectivity.Abstractions;

namespace JaldeVia.Test.ViewModels
{
    public abstract class ViewModelBaseForMainMapList<TEntity> : ViewModelBaseWithInfiniteScroll<SelectableEntity<TEntity>>, IMainMapListNestedViewModel
    {
        protected MainMapListPageViewModel parentViewModel;

        private bool isSelectionModeEnabled;

        public bool IsSelectionModeEnabled
        {
            get
            {
                return this.isSelectionModeEnabled;
            }

            // The field is stored before the rows are updated because SetSelectionModeForAllItems
            // reads the property; switching the mode off also clears every row's selection and the
            // parent's flag.
            set
            {
                this.SetField(ref this.isSelectionModeEnabled, value);
                this.SetSelectionModeForAllItems();

                if (!value)
                {
                    this.DeselectAllItems();
                }
            }
        }

        public ViewModelBaseForMainMapList(MainMapListPageViewModel parentViewModel) : base()
        {
            this.parentViewModel = parentViewModel;
            this.parentViewModel.CurrentNestedViewModel = this;
            this.OnItemSelected += OnItemSelectedHandler;

            this.parentViewModel.OnObjectRemoved += async () =>
            {
                await this.RefreshData();
            };

            // Going through the setter here applies the parent's mode to rows that already exist;
            // later additions get it through the CollectionChanged handler below.
            this.IsSelectionModeEnabled = parentViewModel.IsSelectionModeEnabled;
            this.Entities.CollectionChanged += Entities_CollectionChanged;
        }

        private void Entities_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.SetSelectionModeForAllItems();
        }

        public void SelectAllItems()
        {
            if (this.Entities != null && this.Entities.Count > 0)
            {
                foreach (SelectableEntity<TEntity> entity in this.Entities)
                {
                    entity.IsSelected = true;
                }

                // The parent flag is only touched when there is at least one row; on an empty list
                // it keeps its previous value.
                this.parentViewModel.IsAtLeastOneElementSelected = true;
            }
        }

        public void DeselectAllItems()
        {
            if (this.Entities != null && this.Entities.Count > 0)
            {
                foreach (SelectableEntity<TEntity> entity in this.Entities)
                {
                    entity.IsSelected = false;
                }

                this.parentViewModel.IsAtLeastOneElementSelected = false;
            }
        }

        private void SetSelectionModeForAllItems()
        {
            if (this.Entities != null && this.Entities.Count > 0)
            {
                foreach (SelectableEntity<TEntity> entity in this.Entities)
                {
                    entity.IsSelectionModeEnabled = this.IsSelectionModeEnabled;
                }
            }
        }

        public async Task RemoveSelectedItems()
        {
            // With nothing selected, the map view model is not called at all.
            List<IPlottableEntity> selectedEntityList = this.GetSelectedItems();

            if (selectedEntityList != null && selectedEntityList.Count > 0)
            {
                await MainMapMapPageViewModel.Instance.RemoveMultipleObjects(selectedEntityList);
            }
        }

        private List<IPlottableEntity> GetSelectedItems()
        {
            List<IPlottableEntity> entities = new List<IPlottableEntity>();
            List<SelectableEntity<TEntity>> selectedItems = this.Entities.Where(e => e.IsSelected).ToList();

            if (selectedItems != null && selectedItems.Count > 0)
            {
                foreach (SelectableEntity<TEntity> item in selectedItems)
                {
                    // Trips are added as they are; every other entity type goes through the
                    // overridable conversion, whose default is an "as" cast to IPlottableEntity.
                    if (item.Entity is Trip trip)
                    {
                        entities.Add(trip);
                    }
                    else
                    {
                        entities.Add(this.GetPlottableEntityFromSelectedItem(item.Entity));
                    }
                }
            }

            return entities;
        }

        /// <summary>
        /// On item selected handler.
        /// </summary>
        /// <param name="selectedItem">The item to be handled.</param>
        private void OnItemSelectedHandler(object selectedItem)
        {
            if (selectedItem is SelectableEntity<TEntity> listItem)
            {
                if (this.IsSelectionModeEnabled)
                {
                    listItem.IsSelected = !listItem.IsSelected;
                    // The flag is recomputed from all rows rather than from the toggled one, so
                    // with two rows selected, unselecting one keeps it true and unselecting the
                    // second sets it false.
                    this.parentViewModel.IsAtLeastOneElementSelected = this.Entities.Any(e => e.IsSelected);
                }
                else
                {
                    // Outside selection mode a tap means navigate, not select; a null result from
                    // the conversion skips the zoom.
                    IPlottableEntity entity = this.GetPlottableEntityFromSelectedItem(listItem.Entity);

                    if (entity != null)
                    {
                        MainMapMapPageViewModel.Instance.FitAndZoomToObject(entity);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the selectedItem as a plottable entity. In case of a trip, the trip is enough, otherwise the VehicleTrip
        /// must be fetched from the backend.
        /// </summary>
        /// <param name="selectedItem">The selected item.</param>
        /// <returns>The selected item as plottable entity.</returns>
        protected virtual IPlottableEntity GetPlottableEntityFromSelectedItem(object selectedItem)
        {
            // Returns null for entities that do not implement IPlottableEntity.
            return selectedItem as IPlottableEntity;
        }
    }
}
