using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using MapControl.Logic.Maps;
using Xamarin.Forms.Maps;

namespace MapControl.Models.Plotting
{
    /// <summary>
    /// One plotted entity. It builds its own map objects in CreateMapObjects and puts them on the
    /// map through the ObjectPlotter, together with those of its related entities not drawn yet.
    /// </summary>
    public abstract class PlottableEntityBase : PlottableEntityRoot
    {
        protected PlottableEntityBase(IPlottableEntity entity, ObjectPlotter objectPlotter) : base(objectPlotter)
        {
            Entity = entity;
            ShouldNestedElementsBePartOfFlatCopy = true;
            MapObjects = new MapObjects();
        }

        public IPlottableEntity Entity { get; }

        public bool ShouldNestedElementsBePartOfFlatCopy { get; protected set; }

        /// <summary>
        /// Read when the map objects are built: their pin opens its callout when first drawn.
        /// </summary>
        public bool IsCalloutInitialStateVisible { get; set; }

        public bool IsPlotted { get; private set; }

        /// <summary>
        /// This entity's own map objects, without those of related entities.
        /// </summary>
        internal MapObjects MapObjects { get; set; }

        public abstract List<Position> GetEntityBounds();

        internal abstract void CreateMapObjects();

        public abstract bool EntityEqualsObject(IPlottableEntity otherObject);

        public virtual (DateTime, Guid) GetParametersForTripSelection()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds this entity's map objects afresh unless they are on the map already. Without
        /// prepareOnly it then draws them (if not drawn yet) and those of related entities not
        /// drawn yet, and marks all of them as plotted.
        /// </summary>
        public void Plot(bool prepareOnly = false)
        {
            if (!IsPlotted)
            {
                MapObjects = new MapObjects();
                CreateMapObjects();
            }
            if (prepareOnly)
            {
                return;
            }
            var objectsToPlot = IsPlotted ? GetRelatedMapObjects(true) : GetConsolidatedMapObjects();
            MarkAsPlotted();
            ObjectPlotter.PlotMapObjectsOnMap(objectsToPlot);
        }

        /// <summary>
        /// Own map objects plus those of related entities that are not plotted yet.
        /// </summary>
        internal MapObjects GetConsolidatedMapObjects()
        {
            var mapObjects = new MapObjects();
            mapObjects.AddRangeFromOther(MapObjects);
            mapObjects.AddRangeFromOther(GetRelatedMapObjects(true));
            return mapObjects;
        }

        public void MarkAsPlotted()
        {
            IsPlotted = true;
            MarkAllAsPlotted();
        }

        /// <summary>
        /// Removes the related entities and takes this entity's objects off the map. With
        /// keepMapObjects (the map is going away) the map is left alone and the related entities
        /// are kept; everything is plotted again by the next plot.
        /// </summary>
        public void Remove(bool keepMapObjects)
        {
            RemoveRelatedEntities(keepMapObjects);
            if (IsPlotted && !keepMapObjects)
            {
                ObjectPlotter.RemoveMapObjectsFromMap(MapObjects);
            }
            IsPlotted = false;
        }

        public List<Position> GetAllBounds()
        {
            var bounds = GetEntityBounds();
            bounds.AddRange(GetRelatedEntityBounds());
            return bounds;
        }

        /// <summary>
        /// Fits the map to this entity, or with includeRelatedEntities also to its related
        /// entities.
        /// </summary>
        public void FitAndZoom(bool includeRelatedEntities = false)
        {
            ObjectPlotter.FitToBounds(includeRelatedEntities ? GetAllBounds() : GetEntityBounds());
        }

        public void Center()
        {
            ObjectPlotter.CenterToBounds(GetEntityBounds());
        }

        /// <summary>
        /// Centers on the entity and opens the callout of its first pin; the pin is drawn again so
        /// the renderer opens it.
        /// </summary>
        public void FocusAndShowCallout()
        {
            Center();
            IsCalloutInitialStateVisible = true;
            var pin = MapObjects.Pins.FirstOrDefault();
            if (IsPlotted && pin != null)
            {
                ObjectPlotter.RemovePinFromMap(pin);
                pin.IsCalloutInitialStateVisible = true;
                ObjectPlotter.AddPinToMap(pin);
            }
        }

        public virtual void CopyPropertiesFromOther(PlottableEntityBase other)
        {
            IsCalloutInitialStateVisible = other.IsCalloutInitialStateVisible;
        }
    }
}
