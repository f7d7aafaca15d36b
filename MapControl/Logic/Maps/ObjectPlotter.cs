/*
 * Creates a CustomMap, subscribes to its events and re-raises marker clicks and callout show/hide
 * as its own events, so callers never handle the map's events directly. It stores a default extent
 * as two corner positions. Once the map reports ready, and on every layout change, it fits the map
 * to that extent and then to the plotted entities. Plotted entities live in a PlottableEntityRoot
 * that calls back into the internal add/remove methods to put pins, lines, circles and polygons on
 * the map. InitMap must run before any member that dereferences Map; when the map is about to be
 * disposed, the handlers are detached and the related entities are removed.
 */
using MapControl.Models.Plotting;
using Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms.Maps;

namespace MapControl.Logic.Maps
{
    public class ObjectPlotter : INotifyPropertyChanged
    {
        private Position _topLeft;
        private Position _bottomRight;
        /// <summary>
        /// Passed unchanged to PlottableEntities.RemoveRelatedEntities when the map is about to be
        /// disposed.
        /// </summary>
        private readonly bool _keepMapObjectsOnMapDispose;

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns false and raises nothing when the default comparer finds the values equal;
        /// CallerMemberName supplies the property name, so assigning a different map to Map raises
        /// PropertyChanged with "Map".
        /// </summary>
        protected bool SetField<T>(ref T field, T value,
            [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        #endregion INotifyPropertyChanged

        #region Bindable

        private CustomMap _map;
        public CustomMap Map
        {
            get => _map;
            set => SetField(ref _map, value);
        }

        public PlottableEntityRoot PlottableEntities { get; }

        #endregion Bindable

        #region Events : Click, CalloutShown, MapReady, Disposed

        public event Action<object> OnMapMarkerClicked;
        public event Action<object> OnCalloutShown;
        public event Action<object> OnCalloutHidden;
        public event Action OnMapDisposing;

        #endregion Events : Click, CalloutShown, MapReady, Disposed

        #region MapObjectPlotter

        /// <summary>
        /// Index 0 is taken as the top-left corner and index 1 as the bottom-right; items after the
        /// second are ignored, and a list with fewer than two positions throws.
        /// </summary>
        public ObjectPlotter(IReadOnlyList<Position> mapExtentPositions, bool keepMapObjectsOnMapDispose = false)
            : this (mapExtentPositions[0], mapExtentPositions[1], keepMapObjectsOnMapDispose)
        {
        }

        public ObjectPlotter(Position topLeft, Position bottomRight, bool keepMapObjectsOnMapDispose = false)
        {
            _topLeft = topLeft;
            _bottomRight = bottomRight;
            _keepMapObjectsOnMapDispose = keepMapObjectsOnMapDispose;
            // The root gets this plotter so its entities can add and remove their map objects
            // through it.
            PlottableEntities = new PlottableEntityRoot(this);
        }

        /// <summary>
        /// Only replaces the stored corners; the map is not refitted until the next layout change
        /// or ready event.
        /// </summary>
        public void SetMapExtent(IReadOnlyList<Position> mapExtentPositions)
        {
            _topLeft = mapExtentPositions[0];
            _bottomRight = mapExtentPositions[1];
        }

        #endregion

        #region Map Control-properties

        public CustomMap InitMap()
        {
            // Reset so that AwaitMapReady waits for the new map's ready event instead of returning
            // true from an earlier map.
            _isMapReady = false;
            var map = new CustomMap();
            map.OnMapReady += OnMapReady;
            map.OnMarkerClicked += MapViewOnMarkerClicked;
            map.OnCalloutShown += MapViewOnCalloutShown;
            map.OnCalloutHidden += MapView_OnCalloutHidden;
            map.OnLayoutChange += MapView_OnLayoutChange;
            // The lambda captures this specific map, so its handlers are detached from it even if
            // Map has since been replaced by another InitMap call.
            map.OnBeforeDispose += () => HandleMapDispose(map);
            Map = map;
            return Map;
        }

        void HandleMapDispose(CustomMap map)
        {
            map.OnMapReady -= OnMapReady;
            map.OnMarkerClicked -= MapViewOnMarkerClicked;
            map.OnCalloutShown -= MapViewOnCalloutShown;
            map.OnCalloutHidden -= MapView_OnCalloutHidden;
            map.OnLayoutChange -= MapView_OnLayoutChange;
            // Subscribers are notified before the entities are removed, so they still see the
            // plotted state.
            OnMapDisposing?.Invoke();
            PlottableEntities.RemoveRelatedEntities(_keepMapObjectsOnMapDispose);
        }

        /// <summary>
        /// Fits to the default extent, then to the plotted entities, but only if the map becomes
        /// ready within the default wait; otherwise the layout change is ignored.
        /// </summary>
        async void MapView_OnLayoutChange()
        {
            if (await AwaitMapReady())
            {
                await FitToDefaultExtent();
                PlottableEntities.FitAndZoomToRelatedEntities();
            }

        }

        void MapViewOnMarkerClicked(object relatedObject)
        {
            OnMapMarkerClicked?.Invoke(relatedObject);
        }

        void MapViewOnCalloutShown(object relatedObject)
        {
            OnCalloutShown?.Invoke(relatedObject);
        }

        void MapView_OnCalloutHidden(object relatedObject)
        {
            OnCalloutHidden?.Invoke(relatedObject);
        }

        private bool _isMapReady;

        /// <summary>
        /// Wait for map to be ready.
        /// </summary>
        /// <param name="maxTimeToWait"></param>
        /// <returns>true if map is ready</returns>
        public async Task<bool> AwaitMapReady(TimeSpan? maxTimeToWait = null)
        {
            // Polls every 10 ms; with the 5-second default and a map that never gets ready, the
            // loop runs for about 5 seconds and then returns false.
            maxTimeToWait = maxTimeToWait ?? TimeSpan.FromSeconds(5);
            var sw = Stopwatch.StartNew();
            while (!_isMapReady && sw.Elapsed < maxTimeToWait)
                await Task.Delay(10);
            return _isMapReady;
        }

        /// <summary>
        /// Sets the flag first, so the AwaitMapReady call inside FitToDefaultExtent returns at once
        /// for this map.
        /// </summary>
        private async void OnMapReady()
        {
            _isMapReady = true;
            await FitToDefaultExtent();
            PlottableEntities.FitAndZoomToRelatedEntities();
        }

        private async Task FitToDefaultExtent()
        {
            // Skips fitting when the extent has zero height or width, for example when both
            // corners are the same position or the plotter was built with default positions.
            if (Math.Abs(_topLeft.Latitude - _bottomRight.Latitude) > 0
                && Math.Abs(_topLeft.Longitude - _bottomRight.Longitude) > 0)
            {
                await Task.Delay(10);
                if (await this.AwaitMapReady())
                {
                    // Uses the same arguments that FitToBounds passes, with the two stored corners
                    // as the bounds.
                    this.Map.RendererFunctions.FitMapRegionToPositions(new List<Position>()
                        {
                            _topLeft,
                            _bottomRight
                        }, false, 100);
                }
            }
        }

        /// <summary>
        /// Sets the absolute SCALE so that that are of interest are fully visible
        /// </summary>
        /// <param name="bounds">Are of interest/box</param>
        public void FitToBounds(List<Position> bounds)
        {
            this.Map.RendererFunctions.FitMapRegionToPositions(bounds, false, 100);
        }

        /// <summary>
        /// Centers viewing region to the center of the given coordinates
        /// </summary>
        /// <param name="latitude"></param>
        /// <param name="longitude"></param>
        public void CenterToLatLon(double latitude, double longitude)
        {
            this.Map.RendererFunctions.CenterMapRegionToPositions(new[] { new Position(latitude, longitude) }, false);
        }

        /// <summary>
        /// Converts both values to double and reuses the double overload.
        /// </summary>
        public void CenterToLatLon(decimal latitude, decimal longitude)
        {
            CenterToLatLon((double)latitude, (double)longitude);
        }

        public void CenterToBounds(List<Position> bounds)
        {
            this.Map.RendererFunctions.CenterMapRegionToPositions(bounds, false);
        }

        public void HideCallout()
        {
            this.Map.RendererFunctions.HideCallout();
        }

        #endregion Map Control-properties

        #region Plottable Entities

        public PlottableEntityBase CreatePlottableEntity(IPlottableEntity entity, PlottableEntityRoot parent = null)
        {
            // With no parent given, the entity is attached at the top of the plotter's tree; in
            // either case it is created against this plotter.
            parent = parent ?? this.PlottableEntities;
            // CreateOfType chooses the concrete entity class for the given object.
            var pe = PlottableEntityRoot.CreateOfType(entity, this);
            parent.AddRelatedEntity(pe);
            return pe;            
        }

        /// <summary>
        /// This method can be used to add map objects that do not necessarily relate to IPlottableObjects
        /// </summary>
        /// <param name="mapObjects"></param>
        internal void PlotMapObjectsOnMap(MapObjects mapObjects)
        {
            // Appends directly to the map's collections, bypassing the entity tree, so these
            // objects are not tracked by PlottableEntities.
            this.Map.Pins.AddRange(mapObjects.Pins);
            this.Map.Lines.AddRange(mapObjects.Lines);
            this.Map.Circles.AddRange(mapObjects.Circles);
            this.Map.Polygons.AddRange(mapObjects.Polygons);
        }

        /// <summary>
        /// This method can be used to remove map objects that do not necessarily relate to IPlottableObjects
        /// </summary>
        /// <param name="mapObjects"></param>
        internal void RemoveMapObjectsFromMap(MapObjects mapObjects)
        {
            // Mirrors PlotMapObjectsOnMap; pass the same MapObjects instance so the same objects
            // are removed.
            this.Map.Pins.RemoveRange(mapObjects.Pins);
            this.Map.Lines.RemoveRange(mapObjects.Lines);
            this.Map.Circles.RemoveRange(mapObjects.Circles);
            this.Map.Polygons.RemoveRange(mapObjects.Polygons);
        }

        internal void RemovePinFromMap(CustomPin pin)
        {
            Map.Pins.Remove(pin);
        }

        internal void AddPinToMap(CustomPin pin)
        {
            Map.Pins.Add(pin);
        }

        public void CopyEntitiesFromOther(ObjectPlotter other)
        {
            // Both copy methods hand the other plotter's root to this plotter's root; what gets
            // copied is decided there.
            this.PlottableEntities.CopyListsFromOther(other.PlottableEntities, null);
        }

        public void FlatCopyEntitiesFromOther(ObjectPlotter other)
        {
            this.PlottableEntities.FlatCopyListsFromOther(other.PlottableEntities);
        }
        /// <summary>
        /// This method will trigger a debug overlay about the map object. Requires 
        /// DebugInternalMapObjects to be implemented.
        /// </summary>
        public void DebugInternalMapObjects()
        {
            // Does nothing when the map has no DebugInternalMapObjects delegate, but Map itself
            // must already exist.
            this.Map.DebugInternalMapObjects?.Invoke();
        }

        public bool GetIsCalloutShown(Guid entityVehicleId)
        {
            return this.Map.RendererFunctions.GetIsCalloutShown(entityVehicleId);
        }

        #endregion Plottable Entities

        #region Focus plotted entity

        public void FitAndZoomToObject(IPlottableEntity theObject, bool showCallout = false)
        {
            // An object that was never plotted gives null, and the null-conditional calls below
            // then do nothing.
            var entity = PlottableEntities.GetPlottableEntityByObject(theObject);
            if (showCallout)
            {
                // Fits with false before focusing, so the callout is shown after the fit.
                entity?.FitAndZoom(false);
                entity?.FocusAndShowCallout();
            }
            else
            {
                entity?.FitAndZoom();
            }
        }

        #endregion Focus plotted entity

        /// <summary>
        /// Looks up the entity in this plotter's root; returns whatever that lookup returns, which
        /// FitAndZoomToObject treats as possibly null.
        /// </summary>
        public PlottableEntityBase GetPlottableEntityByObject(IPlottableEntity theObject)
        {
            return PlottableEntities.GetPlottableEntityByObject(theObject);
        }
    }
}
