/*
 * Holds one shared map state, an ObjectPlotter plus the MapViewViewModel built on it, through
 * which other parts of the app pin, remove, clear and plot entities. The constructor builds the
 * plotter from the user's map extent, configures the view model's buttons, restores saved objects
 * through MainMapSaver and then subscribes to the view's removal event. Each method that changes
 * entities updates the plotter first and then awaits a save, so the stored set follows the
 * plotter. Load and save exceptions are caught and reported through SetError instead of
 * propagating.
 */
using MapControl.Logic.Maps;
using MapControl.Models.Plotting;
using JaldeVia.Test.Logic;
using JaldeVia.Test.Models;
using JaldeVia.Test.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Position = Xamarin.Forms.Maps.Position;
using System;
using System.Threading.Tasks;
using Common;
using System.Collections.Generic;
using System.Linq;

namespace JaldeVia.Test.ViewModels
{
    public class MainMapMapPageViewModel : ViewModelBase
    {

        /// <summary>
        /// Handler for object exchange between Map sections
        /// (Work Order Panel content views)
        /// </summary>
        private static MainMapMapPageViewModel instance;
        /// <summary>
        /// Creates the instance on first access; because the constructor is private, this property
        /// is the only way to obtain one.
        /// </summary>
        public static MainMapMapPageViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MainMapMapPageViewModel();
                }
                return instance;
            }
        }
 
        
        private ObjectPlotter _objectPlotter;
        public ObjectPlotter ObjectPlotter
        {
            get => _objectPlotter;
            private set => SetField(ref _objectPlotter, value);
        }

        public MapViewViewModel MapViewModel { get; private set; }

        public TabbedPage CurrentTabbedPage { get; set; }
        
        private MainMapSaver mapSaver;

        private MainMapMapPageViewModel()
        {
            ObjectPlotter = new ObjectPlotter(CommonInfoViewModel.Instance.GetUserMapExtent(), true);
            MapViewModel = new MapViewViewModel(ObjectPlotter)
            {
                IsButtonBarVisible = true,
                IsShowPinToMainMapVisible = false,
                IsShowTrailVisible = true,
                IsHideRemoveBarEnabled = true,
                IsZoomToFactVisible = false
            };

            // The saver must exist before LoadSavedObjects runs, since loading calls Load on it
            // and fills the same plotter.
            mapSaver = new MainMapSaver(ObjectPlotter);
            LoadSavedObjects();

            // Saves after every removal the map view raises; exceptions from the save are caught
            // inside SavePlottedObjects, so none escape this async handler.
            MapViewModel.OnObjectRemoved += async o =>
            {
                await SavePlottedObjects();
            };               
        }

        /// <summary>
        /// Applies the current user extent to the existing plotter instead of building a new one.
        /// </summary>
        public void ResetMapExtent()
        {
            ObjectPlotter.SetMapExtent(CommonInfoViewModel.Instance.GetUserMapExtent());
        }

        private void LoadSavedObjects()
        {
            try
            {
                mapSaver.Load();
            }
            catch (Exception ex)
            {
                SetError("Error loading saved map objects:", ex);
            }
        }

        public async Task ClearAll()
        {
            ObjectPlotter.PlottableEntities.RemoveRelatedEntities(false);
            await SavePlottedObjects();
        }

        public async Task PinMapObjectsFromOther(ObjectPlotter otherPlotter)
        {
            ObjectPlotter.FlatCopyEntitiesFromOther(otherPlotter);
            await SavePlottedObjects();
        }

        /// <summary>
        /// The check stops an entity that is already plotted from being added a second time, and in
        /// that case no save happens.
        /// </summary>
        public async Task PinSingleObject(IPlottableEntity entity)
        {
            if (ObjectPlotter.GetPlottableEntityByObject(entity) == null)
            {
                ObjectPlotter.CreatePlottableEntity(entity, null);
                await SavePlottedObjects();
            }
        }

        /// <summary>
        /// Because every exception is caught here, callers awaiting any of the changing methods
        /// never receive a save failure.
        /// </summary>
        private async Task SavePlottedObjects()
        {
            try
            {
                await mapSaver.Save();
            }
            catch (Exception ex)
            {
                SetError("Error saving map objects:", ex);
            }
        }

        public void FitAndZoomToObject(IPlottableEntity theObject)
        {
            ObjectPlotter.FitAndZoomToObject(theObject, true);
            SwitchToMapTab();
        }

        /// <summary>
        /// The first child page is taken as the map tab; with no tabbed page or no children the
        /// null-conditional chain yields null, null &gt; 0 is false, and nothing changes.
        /// </summary>
        public void SwitchToMapTab()
        {
            if (CurrentTabbedPage?.Children?.Count > 0)
            {
                CurrentTabbedPage.CurrentPage = CurrentTabbedPage.Children[0];
            }
        }

        public async Task PlotAll()
        {
            // If the map does not report ready, the resource error is set and nothing is plotted
            // or fitted.
            if (!await ObjectPlotter.AwaitMapReady(null))
            {
                SetError(AppResources.ErrorMessageMapNotReady);
                return;
            }
            //plot multiples first!
            ObjectPlotter.PlottableEntities.BatchPlotRelatedEntities();
            // Fitting runs after batch plotting so that the zoom takes in the entities just drawn.
            ObjectPlotter.PlottableEntities.FitAndZoomToRelatedEntities();
            ObjectPlotter.DebugInternalMapObjects();
        }

        public List<TResult> GetEntityListByType<TResult>()
            where TResult : class, IPlottableEntity
            => ObjectPlotter.PlottableEntities.GetAllObjectsByObjectType<TResult>();

        public async Task RemoveMapObjectsByType<TObject>()
            where TObject : class, IPlottableEntity
        {
            // Each typed result is cast back to IPlottableEntity to match RemoveMultipleObjects; a
            // null or empty result removes nothing and skips the save.
            var objects = GetEntityListByType<TObject>();
            if (objects != null && objects.Count > 0)
            {
                var entities = objects.Select(e => (IPlottableEntity)e).ToList();
                await RemoveMultipleObjects(entities);
            }
        }

        public async Task RemoveMultipleObjects(List<IPlottableEntity> entities)
        {
            // A null or empty list skips both the view removal and the save.
            if (entities != null && entities.Count > 0)
            {
                MapViewModel.RemoveMultipleEntities(entities, true);
                await SavePlottedObjects();
            }
        }
    }
}
