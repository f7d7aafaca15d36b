/*
 * Holds one PlottableEntityList per plottable domain type and fans each operation out over them
 * through _allPlottableEntityLists. Lists are found by comparing their EntityType with an object's
 * exact runtime type. CreateOfType maps a domain object to its wrapper class. The root can copy
 * lists from another root, plot, remove, gather bounds or map objects, and round-trip its root
 * entities through SerializableEntityList by way of ObjectPlotter.CreatePlottableEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using MapControl.Logic.Maps;
using WelteRo.GeometrySupport;
using WelteRo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace MapControl.Models.Plotting
{
    public class PlottableEntityRoot
    {
        internal ObjectPlotter ObjectPlotter { get; }
        
        public PlottingProperties PlottingProperties { get; }

        public PlottableEntityList RelatedAlerts { get; }
        public PlottableEntityList RelatedTrips { get; }
        public PlottableEntityList RelatedEvents { get; }
        public PlottableEntityList RelatedPlaces { get; }
        public PlottableEntityList RelatedLastKnownPositions { get; }
        public PlottableEntityList RelatedPlaceEntryExits { get; }

        /// <summary>
        /// Pattern matching picks the wrapper for the object's type, and the first matching case
        /// wins; null input or an unlisted type returns null.
        /// </summary>
        internal static PlottableEntityBase CreateOfType(IPlottableEntity entity, ObjectPlotter objectPlotter)
        {
            switch (entity)
            {
                case Alert alert:
                    return new PlottableEntityAlert(alert, objectPlotter);
                

                case Trip trip:
                    return new PlottableEntityTrip(trip, objectPlotter);
                

                case EventList eventList:
                    return new PlottableEntityEventList(eventList, objectPlotter);
                
                
                case Place place:
                    return new PlottableEntityPlace(place, objectPlotter);
                

                case LastKnownPosition lastKnownPosition:
                    return new PlottableEntityLastKnownPosition(lastKnownPosition, objectPlotter);
                
                
                case GeofenceEntryExit geofenceEntryExit:
                    return new PlottableEntityPlaceEntryExit(geofenceEntryExit, objectPlotter);
                
            }

            return null;
        }
        
        internal PlottableEntityRoot(ObjectPlotter objectPlotter)
        {
            ObjectPlotter = objectPlotter;
            PlottingProperties = new PlottingProperties();
            
            RelatedAlerts = new PlottableEntityList(ObjectPlotter,
                typeof(Alert));

            RelatedTrips = new PlottableEntityList(ObjectPlotter,
                typeof(Trip));

            RelatedEvents = new PlottableEntityList(ObjectPlotter,
                typeof(EventList));

            RelatedPlaces = new PlottableEntityList(ObjectPlotter,
                typeof(Place));

            RelatedLastKnownPositions = new PlottableEntityList(ObjectPlotter,
                typeof(LastKnownPosition));
            
            RelatedPlaceEntryExits = new PlottableEntityList(ObjectPlotter,
                typeof(GeofenceEntryExit));

            // The order of this list sets the order in which every fan-out method visits entity
            // types, and so the order of bounds, results and plotting.
            _allPlottableEntityLists = new List<PlottableEntityList>
            {
                RelatedAlerts, RelatedTrips, RelatedEvents, RelatedPlaces, RelatedLastKnownPositions, RelatedPlaceEntryExits
            };
        }

        private readonly List<PlottableEntityList> _allPlottableEntityLists;

        /// <summary>
        /// Pairs lists that hold the same EntityType. Each root holds exactly one list per type, so
        /// every list copies from its single counterpart, and the root argument is passed through
        /// unchanged.
        /// </summary>
        internal void CopyListsFromOther(PlottableEntityRoot other, PlottableEntityRoot root = null)
        {
            foreach (var listInA in _allPlottableEntityLists)
            {
                foreach (var listInB in other._allPlottableEntityLists)
                {
                    if (listInA.EntityType == listInB.EntityType)
                    {
                        listInA.CopyFromOtherList(listInB, root);
                    }
                }
            }
        }
        
        /// <summary>
        /// Same pairing as CopyListsFromOther, but each pair goes through FlatCopyFromOtherList.
        /// </summary>
        internal void FlatCopyListsFromOther(PlottableEntityRoot other)
        {
            foreach (var listInA in _allPlottableEntityLists)
            {
                foreach (var listInB in other._allPlottableEntityLists)
                {
                    if (listInA.EntityType == listInB.EntityType)
                    {
                        listInA.FlatCopyFromOtherList(listInB);
                    }
                }
            }
        }

        public void RemoveObjectFromMap(IPlottableEntity theObject)
        {
            var entity = GetPlottableEntityByObject(theObject);
            // An object held in no list gives null, and then nothing is removed.
            if (entity != null)
            {
                RemoveEntityFromMap(entity);
            }
        }
        
        /// <summary>
        /// Finds the list by the entity's exact runtime type; if no list holds that type, the
        /// lookup returns null and the call throws NullReferenceException.
        /// </summary>
        public void RemoveEntityFromMap(PlottableEntityBase entity)
        {
            GetListByEntityType(entity.Entity).RemoveEntityFromList(entity, false);
        }

        /// <summary>
        /// Searches the lists in registration order and returns the first wrapper whose list
        /// recognizes the object, or null if none does.
        /// </summary>
        public PlottableEntityBase GetPlottableEntityByObject(IPlottableEntity theObject)
        {
            foreach (var list in _allPlottableEntityLists)
            {
                var result = list.GetPlottableEntityByObject(theObject);

                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Concatenates each list's matches in registration order; lists that return null or
        /// nothing are skipped.
        /// </summary>
        public List<TResult> GetAllObjectsByObjectType<TResult>() where TResult: class, IPlottableEntity
        {
            var results = new List<TResult>();
            foreach (var list in _allPlottableEntityLists)
            {
                var plottableEntityListResult = list.GetAllObjectsByObjectType<TResult>();

                if (plottableEntityListResult != null && plottableEntityListResult.Count > 0)
                {
                    
                    results.AddRange(plottableEntityListResult);
                }
            }

            return results;
        }

        /// <summary>
        /// Adds the wrapper straight to the list for its entity type; an unregistered type throws,
        /// as in RemoveEntityFromMap.
        /// </summary>
        internal void AddRelatedEntity(PlottableEntityBase relatedEntity)
        {
            GetListByEntityType(relatedEntity.Entity).Entities.Add(relatedEntity);
        }

        public List<Position> GetRelatedEntityBounds() 
        {
            var bounds = new List<Position>();

            foreach (var list in _allPlottableEntityLists)
            {
                bounds.AddRange(list.GetBounds());
            }

            return bounds;
        }

        /// <summary>
        /// Fits the map to the combined bounds of every list.
        /// </summary>
        public void FitAndZoomToRelatedEntities()
        {
            ObjectPlotter.FitToBounds(GetRelatedEntityBounds());
        }

        /// <summary>
        /// prepareOnly is passed to each list's Plot unchanged.
        /// </summary>
        public void PlotRelatedEntities(bool prepareOnly = false)
        {
            foreach (var list in _allPlottableEntityLists)
            {
                list.Plot(prepareOnly);
            }
        }

        /// <summary>
        /// keepMapObjects is passed to each list's RemoveListFromMap unchanged.
        /// </summary>
        public void RemoveRelatedEntities(bool keepMapObjects = false)
        {
            foreach (var list in _allPlottableEntityLists)
            {
                list.RemoveListFromMap(keepMapObjects);
            }
        }

        /// <summary>
        /// Merges each list's consolidated map objects into one new MapObjects.
        /// </summary>
        internal MapObjects GetRelatedMapObjects(bool skipPlotted = false)
        {
            MapObjects mapObjects = new MapObjects();

            foreach (var list in _allPlottableEntityLists)
            {
                mapObjects.AddRangeFromOther(list.GetConsolidatedMapObjects(skipPlotted));
            }

            return mapObjects;
        }

        protected void MarkAllAsPlotted()
        {
            foreach (var list in _allPlottableEntityLists)
            {
                list.MarkAllAsPlotted();
            }
        }

        /// <summary>
        /// Plots every list's objects through a single PlotMapObjectsOnMap call instead of one call
        /// per list.
        /// </summary>
        public void BatchPlotRelatedEntities()
        {
            // Objects are collected before MarkAllAsPlotted runs, so the collection sees the
            // plotted flags as they were before this batch.
            var objectsToPlot = GetRelatedMapObjects(true);
            MarkAllAsPlotted();
            ObjectPlotter.PlotMapObjectsOnMap(objectsToPlot);
        }
        
        /// <summary>
        /// Uses GetType, so a subclass of a registered type matches no list.
        /// </summary>
        private PlottableEntityList GetListByEntityType(IPlottableEntity entity)
        {
            return GetListByEntityType(entity.GetType());
        }

        private PlottableEntityList GetListByEntityType(Type type)
        {
            return _allPlottableEntityLists.FirstOrDefault(l => l.EntityType == type);
        }

        /// <summary>
        /// Returns an empty list when no list is registered for TEntity.
        /// </summary>
        public List<TEntity> GetRootEntities<TEntity>() where TEntity: class
        {
            var list = GetListByEntityType(typeof(TEntity));
            return list == null 
                ? new List<TEntity>()
                : list.GetRootEntities<TEntity>();
        }

        /// <summary>
        /// Covers five types; GeofenceEntryExit records are left out because SerializableEntityList
        /// has no property for them.
        /// </summary>
        public SerializableEntityList GetSerializableEntityListFromRoot()
        {
            return new SerializableEntityList
            {
                Alerts = GetRootEntities<Alert>(),
                
                EventLists = GetRootEntities<EventList>(),
                
                LastKnownPositions = GetRootEntities<LastKnownPosition>(),
                
                Places = GetRootEntities<Place>(),
                
                Trips = GetRootEntities<Trip>()
            };
        }

        /// <summary>
        /// Each list must be non-null, because Select throws on null. Types are recreated in the
        /// order alerts, event lists, last known positions, places, trips.
        /// </summary>
        public void InitFromSerializableEntityList(SerializableEntityList list)
        {
            CreatePlottableEntitiesFromList(list.Alerts.Select(a => (IPlottableEntity)a).ToList());
            CreatePlottableEntitiesFromList(list.EventLists.Select(a => (IPlottableEntity)a).ToList());                      
            CreatePlottableEntitiesFromList(list.LastKnownPositions.Select(a => (IPlottableEntity)a).ToList());                      
            CreatePlottableEntitiesFromList(list.Places.Select(a => (IPlottableEntity)a).ToList());                      
            CreatePlottableEntitiesFromList(list.Trips.Select(a => (IPlottableEntity)a).ToList());                      
        }

        /// <summary>
        /// Each entity is passed to ObjectPlotter.CreatePlottableEntity with a null second
        /// argument.
        /// </summary>
        private void CreatePlottableEntitiesFromList(List<IPlottableEntity> entities)
        {
            foreach (var entity in entities)
            {
                ObjectPlotter.CreatePlottableEntity(entity, null);
            }
        }
    }
}
