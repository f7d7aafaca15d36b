/*
 * Holds the plottable wrappers for one entity type and applies plotting, removal, bounds and
 * lookup operations across them. Lookups and typed queries recurse into each entity's nested
 * lists. The copy methods merge another list into the plotter's entity graph by looking for an
 * existing match across the whole ObjectPlotter rather than only this list. Batch plotting first
 * prepares each entity without drawing, then merges the results and sends them to the map in one
 * call.
 */
using Common;
using MapControl.Logic.Maps;
using Xamarin.Forms.Maps;
using System;
using System.Collections.Generic;
using System.Linq;
using MapControl.Models.Plotting;

namespace MapControl.Models.Plotting
{
    public class PlottableEntityList
    {
        public List<PlottableEntityBase> Entities { get; }
        private ObjectPlotter ObjectPlotter { get; }
        /// <summary>
        /// Set only by the constructor and not checked against the entities that are added.
        /// </summary>
        public Type EntityType { get; private set; }

        public PlottableEntityList(ObjectPlotter objectPlotter, Type entityType)
        {
            ObjectPlotter = objectPlotter;
            EntityType = entityType;
            Entities = new List<PlottableEntityBase>();
        }

        /// <summary>
        /// With keepMapObjects true, each entity's Remove still runs, but the entries stay in
        /// Entities.
        /// </summary>
        public void RemoveListFromMap(bool keepMapObjects = false)
        {
            foreach (var entity in Entities)
            {
                entity.Remove(keepMapObjects);
            }
            if (!keepMapObjects)
            {
                Entities.Clear();
            }            
        }

        public void RemoveEntityFromList(PlottableEntityBase entity, bool keepMapObjects = false)
        {
            // Matching uses EntityEqualsObject, so a different wrapper for the same logical entity
            // (for example, the same vehicle id) is enough. Only the first match is removed.
            var entityInList = Entities.FirstOrDefault(e => e.EntityEqualsObject(entity.Entity));
            if (entityInList != null)
            {
                entityInList.Remove(keepMapObjects);
                Entities.Remove(entityInList);
            }
        }

        public void RemoveEntitiesFromList(List<PlottableEntityBase> entities, bool keepMapObjects = false)
        {
            foreach (var entity in entities)
            {
                RemoveEntityFromList(entity, keepMapObjects);
            }
        }

        public List<Position> GetBounds()
        {
            // Gathers every entity's GetAllBounds into one flat list, which FitAndZoom passes to
            // the plotter.
            return Entities.SelectMany(a => a.GetAllBounds()).ToList();
        }
        
        public void Plot(bool prepareOnly = false)
        {
            foreach (var entityBase in Entities)
            {
                entityBase.Plot(prepareOnly);
            }
        }

        public void FitAndZoom()
        {
            ObjectPlotter.FitToBounds(GetBounds());
        }

        /// <summary>
        /// Each included entity gets Plot(true), which prepares it without drawing, before its
        /// objects are merged in. With skipPlotted, entities already flagged IsPlotted contribute
        /// nothing.
        /// </summary>
        internal MapObjects GetConsolidatedMapObjects(bool skipPlotted = false)
        {
            var consolidatedMapObjects = new MapObjects();
            foreach (var entityBase in Entities)
            {
                if (skipPlotted && entityBase.IsPlotted)
                {
                    continue;
                }
                entityBase.Plot(true);
                consolidatedMapObjects.AddRangeFromOther(entityBase.GetConsolidatedMapObjects());
            }
            return consolidatedMapObjects;
            
        }

        public void MarkAllAsPlotted()
        {
            foreach (var entityBase in Entities)
            {
                entityBase.MarkAsPlotted();
            }
        }

        /// <summary>
        /// Searches depth-first: it checks each entity and then that entity's nested entities
        /// before moving on to the next sibling, and returns the first hit. Returns null when
        /// nothing matches or the list is empty.
        /// </summary>
        public PlottableEntityBase GetPlottableEntityByObject(IPlottableEntity theObject)
        {
            PlottableEntityBase result = null;
            foreach (var plottableEntity in Entities)
            {
                if (plottableEntity.EntityEqualsObject(theObject))
                {
                    return plottableEntity;
                }
                result = plottableEntity.GetPlottableEntityByObject(theObject);
                if (result != null)
                {
                    break;
                }
                
            }
            return result;
        }

        internal List<TResult> GetAllObjectsByObjectType<TResult>() where TResult : class, IPlottableEntity
        {
            var results = new List<TResult>();
            foreach (var entityBase in Entities)
            {
                // The check requires the exact runtime type, so subclasses of TResult are not
                // collected at this level.
                if (entityBase.Entity.GetType() == typeof(TResult))
                {
                    results.Add(entityBase.Entity as TResult);
                }
                var allObjectsByObjectType = entityBase.GetAllObjectsByObjectType<TResult>();
                if (allObjectsByObjectType != null && allObjectsByObjectType.Count > 0)
                {
                    results.AddRange(allObjectsByObjectType);
                }
            }
            return results;
        }

        /// <summary>
        /// For each source entity, a match is first looked up across the whole plotter. If none is
        /// found, a new one is created under the given root and receives both the properties and
        /// the nested lists. If one exists, only the lists are merged into it, and its own
        /// properties are left unchanged.
        /// </summary>
        internal void CopyFromOtherList(PlottableEntityList otherList, PlottableEntityRoot root = null)
        {
            if (otherList == null)
            {
                return;
            }
            foreach (var otherListEntity in otherList.Entities)
            {
                var existingEntity = ObjectPlotter.GetPlottableEntityByObject(otherListEntity.Entity);
                if (existingEntity == null)
                {
                    var newEntity = ObjectPlotter.CreatePlottableEntity(otherListEntity.Entity, root);
                    newEntity.CopyPropertiesFromOther(otherListEntity);
                    newEntity.CopyListsFromOther(otherListEntity, newEntity);
                }
                else
                {
                    existingEntity.CopyListsFromOther(otherListEntity, existingEntity);
                }
            }
        }

        /// <summary>
        /// Works like CopyFromOtherList but always creates with a null root. Nested lists are
        /// copied only when ShouldNestedElementsBePartOfFlatCopy is set on the target entity,
        /// whether that entity is new or already exists.
        /// </summary>
        internal void FlatCopyFromOtherList(PlottableEntityList otherList)
        {
            if (otherList == null)
            {
                return;
            }
            foreach (var otherListEntity in otherList.Entities)
            {
                var existingEntity = ObjectPlotter.GetPlottableEntityByObject(otherListEntity.Entity);
                if (existingEntity == null)
                {
                    var newEntity = ObjectPlotter.CreatePlottableEntity(otherListEntity.Entity, null);
                    newEntity.CopyPropertiesFromOther(otherListEntity);
                    if (newEntity.ShouldNestedElementsBePartOfFlatCopy)
                    {
                        newEntity.FlatCopyListsFromOther(otherListEntity);
                    }
                    
                }
                else if(existingEntity.ShouldNestedElementsBePartOfFlatCopy)
                {
                    existingEntity.FlatCopyListsFromOther(otherListEntity);
                }
            }

        }

        public List<TEntity> GetRootEntities<TEntity>() where TEntity : class
        {
            // Keeps one element per entry, so entities that are not a TEntity appear as nulls
            // rather than being filtered out.
            return Entities.Select(e => e.Entity as TEntity).ToList();
        }

        /// <summary>
        /// Consolidates every entity, including ones already plotted, and passes all map objects to
        /// the plotter in a single call.
        /// </summary>
        public void BatchPlot()
        {
            ObjectPlotter.PlotMapObjectsOnMap(GetConsolidatedMapObjects());
        }
    }
}
