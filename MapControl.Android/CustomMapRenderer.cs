/*
 * Renders a CustomMap on Android with Google Maps, mirroring its pins, lines, circles and polygons
 * as native map objects and keeping them in step with the Forms collections. When an element is
 * attached, the renderer hooks its property events and requests the native map; OnMapReady then
 * builds the cluster manager, adds the existing shapes and subscribes to each collection's change
 * events. Each time the camera stops, OnCameraIdle recomputes the visible region and zoom level,
 * shows or hides pins against that region and each pin's MinZoomLevel, and reclusters. Pins are
 * tracked in three dictionaries that callouts, removal and visibility all read, and the info
 * window adapter builds callout views from the pin found by native marker id.
 */
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Com.Google.Maps.Android.Clustering;
using MapControl.Interfaces;
using MapControl.Logic.Maps;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Math = System.Math;
using View = Android.Views.View;
using Color = Xamarin.Forms.Color;
using Circle = Android.Gms.Maps.Model.Circle;
using Polygon = Android.Gms.Maps.Model.Polygon;
using Polyline = Android.Gms.Maps.Model.Polyline;
using GmsSphericalUtil = MapControl.Logic.Maps.GmsSphericalUtil;


namespace MapControl.Android
{
    /// <summary>
    /// Acts as the native renderer, the info window adapter, the cluster click listener and the
    /// info window close listener at once, so the Google map and the cluster manager call back into
    /// this single instance.
    /// </summary>
    public class CustomMapRenderer : MapRenderer,
        GoogleMap.IInfoWindowAdapter,
        IRendererFunctions,
        ClusterManager.IOnClusterClickListener,
        GoogleMap.IOnInfoWindowCloseListener
    {
        /// <summary>
        /// Horizontal dots per inch of the display, read once in the constructor; every size passed
        /// through GetDpiAdjustedValue is scaled against a 420 dpi baseline using this value.
        /// </summary>
        private readonly float _dpi;

        bool _disposed;

        /// <summary>
        /// Set together with _isLayoutPerformed on the first OnLayout; MoveToMapRegion animates
        /// only after it is true and otherwise moves the camera directly.
        /// </summary>
        bool _isInitialized;

        bool _isLayoutPerformed;

        private CustomMap _formsMap;

        private ClusterManager _clusterManager;

        private CustomClusterRenderer _clusterManagerRenderer;

        /// <summary>
        /// Number of visible pins found by the previous OnCameraIdle; a changed count is one of the
        /// two conditions that make it recompute which pins are shown.
        /// </summary>
        private int _lastVisiblePinsCount;

        /// <summary>
        /// Marker whose callout contents were last built by GetInfoContents; HideCallout hides its
        /// info window and OnInfoWindowClose clears it.
        /// </summary>
        private Marker _selectedMarker;

        /// <summary>
        /// Guards OnMapReady so the cluster manager and listeners are set up once per element;
        /// OnElementChanged resets it when the old element is detached.
        /// </summary>
        private bool _mapReady;

        /// <summary>
        /// Stays 0 until the first OnCameraIdle computes it from the visible region; AddPins and
        /// OnCameraIdle compare each pin's MinZoomLevel against this value.
        /// </summary>
        private double _zoomLevel;

        private const float DefaultLineWidth = 10f; // Used to be fixed at 10pix, but now this would get messed up on different DPI displays.

        private const float DefaultLabelSize = 30f; // again, can't be a static pixel amount owing to device differences. We need to adjust based on default xdpi.

        private const float DefaultLabelStrokeWidth = 8f;

        /// <summary>
        /// Null when the Forms element does not implement IMapFunctions; OnElementChanged calls
        /// SetRenderer through it, so the new element must implement that interface.
        /// </summary>
        private IMapFunctions MapFunctions => Element as IMapFunctions;

        private readonly Dictionary<CustomPolyline, Polyline> _lines = new Dictionary<CustomPolyline, Polyline>();

        private readonly Dictionary<CustomCircle, Circle> _circles = new Dictionary<CustomCircle, Circle>();

        private readonly Dictionary<CustomPolygon, Polygon> _polygons = new Dictionary<CustomPolygon, Polygon>();

        /// <summary>
        /// Holds a marker wrapper for every pin added through AddPins, whether currently on the map
        /// or not, so pins can be shown again without being rebuilt when they come back into view.
        /// </summary>
        private readonly Dictionary<CustomPin, CustomMarker> _allPinMarkers = new Dictionary<CustomPin, CustomMarker>();

        /// <summary>
        /// Filled only for pins with Clusterize false; these are added straight to the native map
        /// from the stored options instead of going through the cluster manager.
        /// </summary>
        private readonly Dictionary<CustomPin, MarkerOptions> _allPinMarkerOptions =
            new Dictionary<CustomPin, MarkerOptions>();

        /// <summary>
        /// Maps a native marker id to its pin, for markers currently on the map; GetInfoContents
        /// and OnInfoWindowClose use it to find the pin behind a tapped marker.
        /// </summary>
        private readonly Dictionary<string, CustomPin> _allMarkerPins = new Dictionary<string, CustomPin>();

        /// <summary>
        /// IconType to drawable resource lookup for pin icons and bottom icons; AddPins passes null
        /// for any type missing from this table.
        /// </summary>
        private readonly Dictionary<IconType, int> _icons = new Dictionary<IconType, int>
        {
            { IconType.AlertOrange, Resource.Drawable.alerta96 },
            { IconType.ExceptionRed, Resource.Drawable.exception96 },
            { IconType.D, Resource.Drawable.default2 },
            { IconType.S, Resource.Drawable.start },
            { IconType.E, Resource.Drawable.finish },
            { IconType.KeyBoltGreen32, Resource.Drawable.key2green32 },
            { IconType.KeyBoltRed32, Resource.Drawable.key2red32 },
            { IconType.ClockGrey32, Resource.Drawable.clockgrey32 },
            { IconType.ClockOrange32, Resource.Drawable.clockorange32 },
            { IconType.Event, Resource.Drawable.event2 },
            { IconType.Event000, Resource.Drawable.event000 },
            { IconType.Event015,Resource.Drawable.event015 },
            { IconType.Event030, Resource.Drawable.event030 },
            { IconType.Event045, Resource.Drawable.event045 },
            { IconType.Event060, Resource.Drawable.event060 },
            { IconType.Event075, Resource.Drawable.event075 },
            { IconType.Event090, Resource.Drawable.event090 },
            { IconType.Event105, Resource.Drawable.event105 },
            { IconType.Event120, Resource.Drawable.event120 },
            { IconType.Event135, Resource.Drawable.event135 },
            { IconType.Event150, Resource.Drawable.event150 },
            { IconType.Event165, Resource.Drawable.event165 },
            { IconType.Event180, Resource.Drawable.event180 },
            { IconType.Event195, Resource.Drawable.event195 },
            { IconType.Event210, Resource.Drawable.event210 },
            { IconType.Event225, Resource.Drawable.event225 },
            { IconType.Event240, Resource.Drawable.event240 },
            { IconType.Event255, Resource.Drawable.event255 },
            { IconType.Event270, Resource.Drawable.event270 },
            { IconType.Event285, Resource.Drawable.event285 },
            { IconType.Event300, Resource.Drawable.event300 },
            { IconType.Event315, Resource.Drawable.event315 },
            { IconType.Event330, Resource.Drawable.event330 },
            { IconType.Event345, Resource.Drawable.event345 }
        };

        public CustomMapRenderer(Context context) : base(context)
        {
            // Read here once; the renderer never refreshes it if display metrics change later.
            _dpi = Context.Resources.DisplayMetrics.Xdpi;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Maps.Map> e)
        {
            // Fails fast before any base setup if the static initialisation step has not run.
            if (!CustomGoogleMaps.IsInitialized)
            {
                throw new Exception("Call CustomGoogleMaps.Init first");
            }

            base.OnElementChanged(e);

            // Detaches every handler from the previous element and its collections so the old map
            // no longer drives this renderer.
            if (e.OldElement != null)
            {
                e.OldElement.PropertyChanged -= FormsMapPropertyChanged;
                e.OldElement.PropertyChanging -= FormsMapPropertyChanging;
                UnregisterCollections((CustomMap)e.OldElement);

                if (NativeMap != null)
                {
                    NativeMap.CameraIdle -= OnCameraIdle;
                    NativeMap.SetOnCameraIdleListener(null);
                    NativeMap = null;
                }
                // The next map ready sets the map up again for the new element.
                _mapReady = false;
            }

            // Hooks the new element and asks for the native map; the map-ready callback then runs
            // OnMapReady, which builds all native objects.
            if (e.NewElement != null)
            {
                MapFunctions.SetRenderer(this);

                _formsMap = (CustomMap)e.NewElement;
                _formsMap.DebugInternalMapObjects = DebugObjects;
                _formsMap.PropertyChanged += FormsMapPropertyChanged;
                _formsMap.PropertyChanging += FormsMapPropertyChanging;
                // Asynchronous: NativeMap and the cluster manager are not available until the map
                // is ready, which is why the update methods return early while NativeMap is null.
                Control.GetMapAsync(this);
            }
        }

        protected override void OnMapReady(GoogleMap map)
        {
            // The map can report ready more than once; the cluster manager and listeners must be
            // created only once per element, or events would be doubled.
            if (_mapReady)
            {
                return;
            }

            base.OnMapReady(map);

            // Cluster manager bound to this map; it owns the clustered markers, and OnCameraIdle
            // changes its renderer's MinClusterSize with the zoom level.
            _clusterManager = new ClusterManager(Context, map);

            _clusterManagerRenderer = new CustomClusterRenderer(Context, map, _clusterManager, (int)_dpi)
            {
                MinClusterSize = 1
            };

            // Clustered markers only get a native Marker when the cluster renderer draws them, so
            // this event is where their marker ids are recorded and first callouts shown.
            _clusterManagerRenderer.OnClusterItemRenderedEvent += RendererOnClusterItemRenderedEvent;
            _clusterManager.SetOnClusterClickListener(this);
            // Marker taps go through the cluster manager so it can tell cluster icons from single
            // items and call OnClusterClick for clusters.
            map.SetOnMarkerClickListener(_clusterManager);

            _clusterManager.Renderer = _clusterManagerRenderer;

            // Pins and lines added here are removed and re-created by the UpdatePins and
            // UpdateLines calls below, which also attach the collection change handlers.
            if (_formsMap.Pins is { } && _formsMap.Pins.Any())
            {
                AddPins(_formsMap.Pins.ToList());
            }

            if (_formsMap.Lines is { } && _formsMap.Lines.Any())
            {
                foreach (var line in _formsMap.Lines)
                {
                    AddLine(line);
                }
            }

            NativeMap.SetInfoWindowAdapter(this);
            NativeMap.SetOnInfoWindowCloseListener(this);
            NativeMap.CameraIdle += OnCameraIdle; // Implementation of CustomMap.MapRegion dependent
            // Keeps 100 pixels at the top of the map free; GetInfoContents adds the same amount at
            // the bottom while a callout is open and OnInfoWindowClose restores this value.
            NativeMap.SetPadding(0, 100, 0, 0);

            UpdatePins();
            UpdateLines();
            UpdateCircles();
            UpdatePolygons();

            // Set before the element is told the map is ready, so a second ready callback during
            // that notification returns at once.
            _mapReady = true;
            _formsMap.RaiseOnMapReady();
        }

        /// <summary>
        /// Indexer assignment overwrites any earlier entry, so a marker rendered again under the
        /// same id does not throw.
        /// </summary>
        private void RendererOnClusterItemRenderedEvent(CustomMarker customMarker)
        {
            _allMarkerPins[customMarker.Marker.Id] = customMarker.Pin;
            ShowCalloutIfNeeded(customMarker);
        }

        /// <summary>
        /// Opens the callout only the first time a marker wrapper is shown when the pin asks for an
        /// initially visible callout; later redraws leave it closed.
        /// </summary>
        private static void ShowCalloutIfNeeded(CustomMarker customMarker)
        {
            if (customMarker.Pin.IsCalloutInitialStateVisible && !customMarker.CalloutShownAtLeastOnce)
            {
                customMarker.Marker.ShowInfoWindow();
                customMarker.CalloutShownAtLeastOnce = true;
            }
        }

        /// <summary>
        /// Runs each time the camera stops: updates the Forms region, derives a zoom level, adjusts
        /// clustering, then adds or removes pins whose visibility changed, timing the whole pass
        /// into OnMapRegionChangedTime.
        /// </summary>
        private void OnCameraIdle(object sender, EventArgs e)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();

            LatLngBounds bounds = NativeMap.Projection.VisibleRegion.LatLngBounds;

            // Region built from the camera target as center and the visible bounds' north-east and
            // south-west corners; MapRegion is then derived from it.
            _formsMap.CustomMapRegion = new CustomMapSpan(new Position(NativeMap.CameraPosition.Target.Latitude,
                NativeMap.CameraPosition.Target.Longitude), bounds.Northeast.Latitude, bounds.Northeast.Longitude,
                bounds.Southwest.Latitude, bounds.Southwest.Longitude);
            _formsMap.MapRegion = _formsMap.CustomMapRegion.GetMapRegion();

            // Calculate zoom level from map region
            double angle = Math.Min(_formsMap.CustomMapRegion.LatitudeDegrees,
                _formsMap.CustomMapRegion.LongitudeDegrees);
            // Zoom is log2 of 360 over the narrower span in degrees; a 45 degree span gives
            // log2(8) = 3, and a span of 0.3515625 degrees gives log2(1024) = 10.
            _zoomLevel = Math.Log(360.0 / angle, 2);

            // Above the clustering zoom limit, a cluster needs 1000 items, so pins practically
            // show one by one; at or below it any two nearby items can merge.
            _clusterManagerRenderer.MinClusterSize = _zoomLevel > Constants.ClusteringMaxZoomLevel ? 1000 : 2;

            // A pin counts as visible only if it lies inside the current region and its
            // MinZoomLevel is strictly below the computed zoom.
            List<CustomPin> visibleItems = _formsMap.Pins.Where(x =>
                    _formsMap.CustomMapRegion.Contains(x.Position) &&
                    x.MinZoomLevel < _zoomLevel)
                .ToList();

            // The diff is skipped only when 100 or more pins are visible and their count equals
            // the last pass; for example 150 visible twice in a row skips it, while 40 visible
            // always reruns it.
            if (visibleItems.Count != _lastVisiblePinsCount || visibleItems.Count < 100)
            {
                List<CustomMarker> markersToCluster = new List<CustomMarker>();
               
                // Only pins not yet flagged visible are handled, so pins already shown are not
                // added twice; the list is copied because IsVisible is changed inside the loop.
                foreach (CustomPin newVisiblePin in visibleItems.Where(x => x.IsVisible == false).ToList())
                {
                    newVisiblePin.IsVisible = true;
                    if (_allPinMarkers.TryGetValue(newVisiblePin, out CustomMarker marker))
                    {
                        if (newVisiblePin.Clusterize)
                        {
                           
                            // Clustered pins are collected and handed to the cluster manager in
                            // one AddItems call after both loops.
                            markersToCluster.Add(marker);
                            
                        }
                        else
                        {
                            // Non-clustered pins are added from their stored MarkerOptions, which
                            // AddPins fills.
                            if (_allPinMarkerOptions.TryGetValue(newVisiblePin, out MarkerOptions markerOption))
                            {
                              
                                // The new native marker gets a new id, so the id map is updated
                                // before a callout can be requested for it.
                                marker.Marker = NativeMap.AddMarker(markerOption);
                                _allMarkerPins[marker.Marker.Id] = newVisiblePin;
                                ShowCalloutIfNeeded(marker);
                                
                            }
                        }
                    }
                }

                // Pins flagged visible that now fall outside the region or need a higher zoom are
                // hidden; the list is copied before the loop changes IsVisible.
                foreach (CustomPin newInvisiblePin in _formsMap.Pins.Where(x =>
                             x.IsVisible && (_formsMap.CustomMapRegion.Contains(x.Position) == false ||
                                             x.MinZoomLevel > _zoomLevel)).ToList())
                {
                    if (_allPinMarkers.TryGetValue(newInvisiblePin, out CustomMarker marker))
                    {
                        newInvisiblePin.IsVisible = false;
                        // Called for every hidden pin; for non-clustered pins the native marker is
                        // removed separately below.
                        _clusterManager.RemoveItem(marker);
                        if (!newInvisiblePin.Clusterize) // ('cause clustering is deferred)
                        {
                            if (marker.Marker != null)
                            {
                                marker.Marker.Remove();
                                _allMarkerPins.Remove(marker.Marker.Id);
                            }
                        }
                    }
                }

                // Batch add of newly visible clustered markers; the count is saved only when this
                // diff ran.
                _clusterManager.AddItems(markersToCluster.ToArray());
                _lastVisiblePinsCount = visibleItems.Count;
                
            }

            // Runs on every camera idle, even when the diff was skipped, so a change in
            // MinClusterSize above still regroups the markers.
            _clusterManager.Cluster();

            _formsMap.OnMapRegionChangedTime = stopwatch.Elapsed;
            _formsMap.OnMapRegionChangedCount++;
        }

        /// <summary>
        /// Keeps native polylines in step with the Lines collection: added items are drawn, removed
        /// items erased, and a reset redraws everything without subscribing again.
        /// </summary>
        private void CustomLinesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null && e.NewItems.Count > 0)
                {
                    foreach (CustomPolyline newItem in e.NewItems)
                    {
                        AddLine(newItem);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null && e.OldItems.Count > 0)
                {
                    foreach (CustomPolyline oldItem in e.OldItems)
                    {
                        RemoveLine(oldItem);
                    }
                }
            }
            // ReSharper disable once InvertIf
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // False so the rebuild does not attach a second CollectionChanged handler to the
                // same collection.
                UpdateLines(false);
            }

            _clusterManager?.Cluster();
        }

        /// <summary>
        /// Removes every native polyline and redraws all lines from the Forms collection;
        /// firstUpdate true also subscribes to that collection's changes, so only the first call
        /// per collection should pass true.
        /// </summary>
        private void UpdateLines(bool firstUpdate = true)
        {
            if (NativeMap == null)
            {
                return;
            }

            foreach (KeyValuePair<CustomPolyline, Polyline> valuePair in _lines)
            {
                valuePair.Value.Remove();
            }

            _lines.Clear();

            if (_formsMap.Lines != null)
            {
                foreach (CustomPolyline line in _formsMap.Lines)
                {
                    AddLine(line);
                }

                if (firstUpdate)
                {
                    _formsMap.Lines.CollectionChanged += CustomLinesOnCollectionChanged;
                }
            }
        }

        /// <summary>
        /// Same rebuild pattern as UpdateLines, for circles: erase all native circles, redraw from
        /// the Forms collection, and subscribe only when firstUpdate is true.
        /// </summary>
        private void UpdateCircles(bool firstUpdate = true)
        {
            if (NativeMap == null)
            {
                return;
            }

            foreach (KeyValuePair<CustomCircle, Circle> valuePair in _circles)
            {
                valuePair.Value.Remove();
            }

            _circles.Clear();

            if (_formsMap.Circles != null)
            {
                foreach (CustomCircle circle in _formsMap.Circles)
                {
                    AddCircle(circle);
                }

                if (firstUpdate)
                {
                    _formsMap.Circles.CollectionChanged += CustomCirclesOnCollectionChanged;
                }
            }
        }

        /// <summary>
        /// Draws one polyline in a fixed blue whose width scales with display density, for example
        /// 10 at 420 dpi and about 13.3 at 560 dpi, and stores it so it can be removed later.
        /// </summary>
        private void AddLine(CustomPolyline line)
        {
            PolylineOptions polylineOptions = new PolylineOptions();
            polylineOptions.InvokeColor(new global::Android.Graphics.Color(97, 156, 253));
            polylineOptions.InvokeWidth(GetDpiAdjustedValue(DefaultLineWidth));

            foreach (Position position in line.Positions)
            {
                polylineOptions = polylineOptions.Add(position.ToLatLng());
            }

            // Indexer assignment replaces any earlier entry for the same line without removing the
            // earlier native polyline.
            _lines[line] = NativeMap.AddPolyline(polylineOptions);
        }

        /// <summary>
        /// Expects the line to be tracked; the dictionary indexer throws for an unknown line before
        /// anything is removed.
        /// </summary>
        private void RemoveLine(CustomPolyline line)
        {
            _lines[line].Remove();
            _lines.Remove(line);
        }

        /// <summary>
        /// Mirrors the Pins collection: additions go through AddPins, removals through RemovePins,
        /// and a reset rebuilds all pins, followed by a recluster in every case.
        /// </summary>
        private void CustomPinsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var addedPins = e.NewItems.Cast<CustomPin>().ToList();
                AddPins(addedPins);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null && e.OldItems.Count > 0)
                {
                    var removedPins = e.OldItems.Cast<CustomPin>().ToList();
                    RemovePins(removedPins);
                }
            }
            // ReSharper disable once InvertIf
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                UpdatePins(false);
            }

            _clusterManager?.Cluster();
        }

        /// <summary>
        /// Circle changes are applied one item at a time; removed circles not found in the
        /// dictionary are skipped.
        /// </summary>
        private void CustomCirclesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null && e.NewItems.Count > 0)
                {
                    foreach (CustomCircle newItem in e.NewItems)
                    {
                        AddCircle(newItem);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null && e.OldItems.Count > 0)
                {
                    foreach (CustomCircle oldItem in e.OldItems)
                    {
                        if (_circles.TryGetValue(oldItem, out Circle circle))
                        {
                            circle.Remove();
                            _circles.Remove(oldItem);
                        }
                    }
                }
            }
            // ReSharper disable once InvertIf
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                UpdateCircles(false);
            }
        }

        /// <summary>
        /// Builds a marker wrapper for each pin, stores options for non-clustered pins, and shows
        /// the pin right away only if it lies in the current region and its MinZoomLevel is below
        /// the current zoom.
        /// </summary>
        private void AddPins(List<CustomPin> customPins)
        {
            if (customPins != null && customPins.Count > 0)
            {
                List<CustomMarker> markersToCluster = new List<CustomMarker>();
                foreach (CustomPin customPin in customPins)
                {
                    // Icons missing from the table become null, both for the main icon and for
                    // each bottom icon, and are passed on as such.
                    int? markerIcon = _icons.ContainsKey(customPin.IconType) ? (int?)_icons[customPin.IconType] : null;
                    var markerBottomIcons = customPin.BottomIcons.Select(i => _icons.ContainsKey(i) ? (int?)_icons[i] : null).ToList();

                    CustomMarker customMarker = new CustomMarker(customPin, Context, markerIcon, markerBottomIcons,
                        GetDpiAdjustedValue(DefaultLabelSize),
                        GetDpiAdjustedValue(DefaultLabelStrokeWidth));

                    if (!customPin.Clusterize)
                    {
                        MarkerOptions markerOptions = new MarkerOptions();
                        // Options are prepared for every non-clustered pin, visible or not, so
                        // OnCameraIdle can add the marker later without rebuilding it.
                        customMarker.InitializeMarkerOptions(markerOptions, true);
                        _allPinMarkerOptions[customPin] = markerOptions;
                    }

                    if (_formsMap.CustomMapRegion.Contains(customPin.Position) && customPin.MinZoomLevel < _zoomLevel)
                    {
                        customPin.IsVisible = true;

                        if (customPin.Clusterize)
                        {
                            
                            markersToCluster.Add(customMarker);
                            
                        }
                        else
                        {
                         
                            customMarker.Marker = NativeMap.AddMarker(_allPinMarkerOptions[customPin]);
                            _allMarkerPins[customMarker.Marker.Id] = customPin;
                            ShowCalloutIfNeeded(customMarker);
                            
                        }
                    }
                    else
                    {
                        // Hidden pins are still recorded below, so a later camera move can reveal
                        // them.
                        customPin.IsVisible = false;
                    }

                    _allPinMarkers[customPin] = customMarker;
                }

                // Clustered pins get no native marker here; the cluster renderer creates them and
                // reports them through the rendered event.
                _clusterManager.AddItems(markersToCluster);
                
            }
        }

        /// <summary>
        /// Closes any open callout, removes the pin from the cluster manager and from the wrapper
        /// and options dictionaries, and removes the native marker of non-clustered pins; unknown
        /// pins are ignored.
        /// </summary>
        private void RemovePins(List<CustomPin> pins)
        {
            foreach (CustomPin customPin in pins)
            {
                if (_allPinMarkers.TryGetValue(customPin, out CustomMarker customMarker))
                {
                    if (customMarker.Marker != null && customMarker.Marker.IsInfoWindowShown)
                    {
                        customMarker.Marker.HideInfoWindow();
                    }

                    _clusterManager.RemoveItem(customMarker);
                    _allPinMarkers.Remove(customPin);
                    if (_allPinMarkerOptions.ContainsKey(customPin))
                    {
                        _allPinMarkerOptions.Remove(customPin);
                    }

                    if (!customPin.Clusterize) // ('cause clustering is deferred)
                    {
                        if (customMarker.Marker != null)
                        {
                            customMarker.Marker.Remove();
                            _allMarkerPins.Remove(customMarker.Marker.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fill uses the circle's color at 0.4 alpha while the outline keeps the full color at a
        /// fixed width of 5.
        /// </summary>
        private void AddCircle(CustomCircle circle)
        {
            CircleOptions circleOptions = new CircleOptions();
            circleOptions.InvokeCenter(new LatLng(circle.Center.Latitude, circle.Center.Longitude));
            circleOptions.InvokeRadius(circle.Radius);
            Color transparentColor = new Color(circle.Color.R, circle.Color.G, circle.Color.B, 0.4);
            circleOptions.InvokeFillColor(transparentColor.ToAndroid());
            circleOptions.InvokeStrokeColor(circle.Color.ToAndroid());

            circleOptions.InvokeStrokeWidth(5f);

            _circles[circle] = NativeMap.AddCircle(circleOptions);
        }

        /// <summary>
        /// Polygon changes are handled like circles: per-item add and remove, and a full rebuild
        /// without resubscribing on reset.
        /// </summary>
        private void CustomPolygonsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null && e.NewItems.Count > 0)
                {
                    foreach (CustomPolygon newItem in e.NewItems)
                    {
                        AddPolygon(newItem);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null && e.OldItems.Count > 0)
                {
                    foreach (CustomPolygon oldItem in e.OldItems)
                    {
                        if (_polygons.TryGetValue(oldItem, out Polygon polygon))
                        {
                            polygon.Remove();
                            _polygons.Remove(oldItem);
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                UpdatePolygons(false);
            }
        }

        /// <summary>
        /// Skips coordinates when there are none and leaves fill and stroke at the native defaults
        /// when the Forms color is Color.Default.
        /// </summary>
        private void AddPolygon(CustomPolygon polygon)
        {
            PolygonOptions polygonOptions = new PolygonOptions();

            if (polygon.Coordinates != null && polygon.Coordinates.Any())
            {
                polygonOptions.Add(polygon.Coordinates.Select(i => i.ToLatLng()).ToArray());
            }

            if (polygon.Color != Color.Default)
            {
                polygonOptions.InvokeFillColor(polygon.Color.ToAndroid().ToArgb());
            }

            if (polygon.StrokeColor != Color.Default)
            {
                polygonOptions.InvokeStrokeColor(polygon.StrokeColor.ToAndroid().ToArgb());
            }

            polygonOptions.InvokeStrokeWidth(polygon.StrokeWidth);

            // Dictionary.Add throws for a polygon already tracked; UpdatePolygons clears the
            // dictionary before re-adding all polygons.
            _polygons.Add(polygon, NativeMap.AddPolygon(polygonOptions));
        }

        /// <summary>
        /// Same rebuild pattern as UpdateLines, for polygons; only firstUpdate true attaches the
        /// CollectionChanged handler.
        /// </summary>
        private void UpdatePolygons(bool firstUpdate = true)
        {
            if (NativeMap == null)
            {
                return;
            }

            foreach (KeyValuePair<CustomPolygon, Polygon> valuePair in _polygons)
            {
                valuePair.Value.Remove();
            }

            _polygons.Clear();

            if (_formsMap.Polygons != null)
            {
                foreach (CustomPolygon polygon in _formsMap.Polygons)
                {
                    AddPolygon(polygon);
                }

                if (firstUpdate)
                {
                    _formsMap.Polygons.CollectionChanged += CustomPolygonsOnCollectionChanged;
                }
            }
        }

        /// <summary>
        /// Builds the callout shown inside the standard info window frame, because GetInfoWindow
        /// returns null; one horizontal row per callout text line holds a bold label and its value.
        /// </summary>
        public View GetInfoContents(Marker marker)
        {
            _selectedMarker = marker;

            LinearLayout infoWindowLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical,
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent,
                    LinearLayout.LayoutParams.WrapContent)
            };

            // Sizes here are density scaled with integer math, for example 10 at 420 dpi stays 10
            // and at 280 dpi becomes 10 * 280 / 420 = 6.
            int padding = GetDpiAdjustedValue(10);

            // Internal content holder
            LinearLayout contentsLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical,
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent,
                    LinearLayout.LayoutParams.WrapContent)
                {
                    LeftMargin = padding,
                    TopMargin = padding,
                    RightMargin = padding,
                    BottomMargin = padding,
                    Width = GetDpiAdjustedValue(500)
                }
            };

            contentsLayout.SetGravity(Translations.RightToLeft ? GravityFlags.Right : GravityFlags.Left);

            int lineMargin = 0;

            _allMarkerPins.TryGetValue(marker.Id, out CustomPin customPin);

            // An unknown marker id returns null, which lets the map fall back to its default info
            // window content.
            if (customPin == null)
            {
                return null;
            }
            
            Callout customCallout = customPin.Callout;

            if (customCallout != null)
            {
                foreach (CalloutTextLine line in customCallout.TextLines)
                {
                    LinearLayout lineLayout = new LinearLayout(Context)
                    {
                        Orientation = Orientation.Horizontal,
                        LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent,
                            LinearLayout.LayoutParams.WrapContent)
                        {
                            LeftMargin = lineMargin,
                            TopMargin = lineMargin,
                            RightMargin = lineMargin,
                            BottomMargin = lineMargin
                        }
                    };

                    TextView tvLabel = new TextView(Context)
                    {
                        Text = Translations.RightToLeft ? " :" + line.Label : line.Label + ": ",
                        LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent,
                            LinearLayout.LayoutParams.WrapContent)
                    };
                    tvLabel.SetTextColor(global::Android.Graphics.Color.Black);
                    tvLabel.SetTypeface(tvLabel.Typeface, TypefaceStyle.Bold);
                    tvLabel.SetTextSize(ComplexUnitType.Px, GetDpiAdjustedValue(30));

                    TextView tvText = new TextView(Context)
                    {
                        Text = line.Value,
                        LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent,
                            LinearLayout.LayoutParams.WrapContent)
                    };
                    tvText.SetTextColor(global::Android.Graphics.Color.Black);
                    tvText.SetTextSize(ComplexUnitType.Px, GetDpiAdjustedValue(30));

                    if (Translations.RightToLeft) // needs to read right to left
                    {
                        lineLayout.AddView(tvText);
                        lineLayout.AddView(tvLabel);
                    }
                    else
                    {
                        lineLayout.AddView(tvLabel);
                        lineLayout.AddView(tvText);
                    }

                    contentsLayout.AddView(lineLayout);
                }
            }

            infoWindowLayout.AddView(contentsLayout);

            // Raised every time contents are built, so both events fire each time a callout opens.
            _formsMap.RaiseOnMarkerClicked(customPin.RelatedObject);
            _formsMap.RaiseOnCalloutShown(customPin.RelatedObject);

            // Adds bottom padding while a callout is open; OnInfoWindowClose removes it again.
            NativeMap.SetPadding(0, 100, 0, 100);

            return infoWindowLayout;
        }

        /// <summary>
        /// Float scaling against a 420 dpi baseline: 10 becomes 10 * 560 / 420 ≈ 13.33 on a 560 dpi
        /// display.
        /// </summary>
        private float GetDpiAdjustedValue(float value) => (value * _dpi) / 420f;

        /// <summary>
        /// Integer overload truncates the dpi first and divides last, for example 500 * 280 / 420 =
        /// 333.
        /// </summary>
        private int GetDpiAdjustedValue(int value) => value * (int)_dpi / 420;

        public View GetInfoWindow(Marker marker)
        {
            return null;
        }

        /// <summary>
        /// Moves the camera so all positions fit, with the given pixel padding; animated moves take
        /// 500 ms, and a single position without animation is centred at the default entity zoom
        /// instead of fitted.
        /// </summary>
        public void FitMapRegionToPositions(List<Position> positions, bool animate = false, int padding = 0)
        {
            if (NativeMap != null && positions != null && positions.Any())
            {
                LatLngBounds.Builder boundsBuilder = new LatLngBounds.Builder();
                positions.ForEach(i => boundsBuilder.Include(i.ToLatLng()));
                if (positions.Count > 1)
                {
                    if (animate)
                    {
                        NativeMap.AnimateCamera(
                            CameraUpdateFactory.NewLatLngBounds(boundsBuilder.Build(), padding),
                            500, null);
                    }
                    else
                    {
                        NativeMap.MoveCamera(CameraUpdateFactory.NewLatLngBounds(boundsBuilder.Build(), padding));
                    }
                }
                else
                {
                    if (animate)
                    {
                        NativeMap.AnimateCamera(
                            CameraUpdateFactory.NewLatLngBounds(boundsBuilder.Build(), padding),
                            500, null);
                    }
                    else
                    {
                        NativeMap.MoveCamera(
                            CameraUpdateFactory.NewLatLngZoom(
                                new LatLng(positions.First().Latitude, positions.Last().Longitude),
                                Constants.DefaultEntityZoomLevel));
                    }
                }
            }
        }

        /// <summary>
        /// Centres on the arithmetic mean of the positions without changing zoom; for (10, 20) and
        /// (20, 40) the center is (15, 30).
        /// </summary>
        public void CenterMapRegionToPositions(IEnumerable<Position> positions, bool animate = false)
        {
            if (NativeMap != null && positions != null && positions.Any())
            {
                List<Position> list = new List<Position>(positions);
                LatLngBounds.Builder boundsBuilder = new LatLngBounds.Builder();
                list.ForEach(i => boundsBuilder.Include(i.ToLatLng()));
                LatLng center = new LatLng(list.Average(p => p.Latitude), list.Average(p => p.Longitude));

                if (animate)
                    NativeMap.AnimateCamera(CameraUpdateFactory.NewLatLng(center), 500, null);
                else
                    NativeMap.MoveCamera(CameraUpdateFactory.NewLatLng(center));
            }
        }

        /// <summary>
        /// Turns the span into bounds through BoundsFromMapSpans and fits them with no padding,
        /// animating only when requested and after the first layout.
        /// </summary>
        public void MoveToMapRegion(MapSpan region, bool animate)
        {
            if (NativeMap == null) return;

            if (region == null) return;

            var bounds = BoundsFromMapSpans(region);
            if (bounds == null) return;

            var update = CameraUpdateFactory.NewLatLngBounds(bounds, 0);

            if (animate && _isInitialized)
                NativeMap.AnimateCamera(update);
            else
                NativeMap.MoveCamera(update);
        }

        /// <summary>
        /// Fits the union of all spans' bounds with the given padding; nothing happens without a
        /// native map or with no spans.
        /// </summary>
        public void FitToMapRegions(IEnumerable<MapSpan> regions, bool animate = false, int padding = 0)
        {
            if (NativeMap == null || regions == null || !regions.Any())
            {
                return;
            }

            var bounds = BoundsFromMapSpans(regions.ToArray());
            if (bounds == null) return;

            var update = CameraUpdateFactory.NewLatLngBounds(bounds, padding);

            if (animate)
                NativeMap.AnimateCamera(update);
            else
                NativeMap.MoveCamera(update);
        }

        /// <summary>
        /// Finds the first pin with the given related object id; with no match the default pair has
        /// a null value, so the result is false.
        /// </summary>
        public bool GetIsCalloutShown(Guid relatedObjectId)
        {
            CustomMarker customMarker = _allPinMarkers
                .FirstOrDefault(x => x.Key.RelatedObjectId == relatedObjectId)
                .Value;
            return customMarker != null && customMarker.Marker != null && customMarker.Marker.IsInfoWindowShown;
        }

        public void HideCallout()
        {
            if (_selectedMarker != null && _selectedMarker.IsInfoWindowShown)
            {
                _selectedMarker.HideInfoWindow();
            }
        }

        /// <summary>
        /// Removes every tracked pin, then re-adds all pins from the Forms collection; passing true
        /// also subscribes to that collection, so resets pass false.
        /// </summary>
        private void UpdatePins(bool firstUpdate = true)
        {
            if (NativeMap == null)
            {
                return;
            }

            var customPins = _allPinMarkers.Keys.ToList();

            RemovePins(customPins);

            _allPinMarkers.Clear();

            if (_formsMap.Pins != null)
            {
                AddPins(_formsMap.Pins.ToList());

                if (firstUpdate)
                {
                    // Property changes call this with firstUpdate true, so a replaced Pins
                    // collection gets its handler attached; FormsMapPropertyChanging has removed
                    // the one on the old collection.
                    _formsMap.Pins.CollectionChanged += CustomPinsOnCollectionChanged;
                }
            }
        }

        /// <summary>
        /// Runs before Pins is replaced, unhooking the old collection so UpdatePins can subscribe
        /// the new one without leaving a stale handler.
        /// </summary>
        private void FormsMapPropertyChanging(object sender, Xamarin.Forms.PropertyChangingEventArgs e)
        {
            if (e.PropertyName == "Pins" && _formsMap.Pins != null)
            {
                _formsMap.Pins.CollectionChanged -= CustomPinsOnCollectionChanged;
            }
        }

        /// <summary>
        /// Ignored until the native map exists; a replaced shape collection is rebuilt in full and
        /// subscribed through the matching update method.
        /// </summary>
        private void FormsMapPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (NativeMap == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case "Pins":
                    UpdatePins();
                    break;
                case "Lines":
                    UpdateLines();
                    break;
                case "Circles":
                    UpdateCircles();
                    break;
                case "Polygons":
                    UpdatePolygons();
                    break;
                case "Width":
                    // Let's inform the renderer layout changed.
                    // This will also cause a BoundsInTheScreen refreshment
                    try { _formsMap.RaiseOnLayoutChange(); } catch { }
                    break;
            }
        }

        /// <summary>
        /// Only the first layout changes state; the flags never return to false afterwards.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            if (!_isLayoutPerformed)
            {
                _isLayoutPerformed = true;
                _isInitialized = true;
            }
        }

        /// <summary>
        /// The _disposed flag makes repeated calls return at once; managed cleanup unhooks the
        /// element, its collections and the map listeners before disposing the native map.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            if (disposing)
            {
                if (_formsMap != null)
                {
                    _formsMap.RaiseOnBeforeDispose();
                    _formsMap.PropertyChanged -= FormsMapPropertyChanged;
                    UnregisterCollections(_formsMap);
                }

                if (NativeMap != null)
                {
                    NativeMap.CameraIdle -= OnCameraIdle;
                    NativeMap.SetInfoWindowAdapter(null);
                    NativeMap.SetOnInfoWindowCloseListener(null);
                    NativeMap.SetOnCameraIdleListener(null);
                    _clusterManagerRenderer.OnClusterItemRenderedEvent -= RendererOnClusterItemRenderedEvent;

                    NativeMap.Dispose();
                    NativeMap = null;
                }
            }

            base.Dispose(disposing);
            Console.WriteLine(@"=============== DISPOSED CUSTOM MAP RENDERER ================");
        }

        /// <summary>
        /// Each span adds four points, offset from its center by the span radius at headings 0, 90,
        /// 180 and 270, and the builder returns the smallest bounds holding all of them.
        /// </summary>
        private static LatLngBounds BoundsFromMapSpans(params MapSpan[] spans)
        {
            LatLngBounds.Builder boundsBuilder = new LatLngBounds.Builder();

            foreach (MapSpan span in spans)
            {
                boundsBuilder
                    .Include(GmsSphericalUtil.ComputeOffset(span.Center, span.Radius.Meters, 0).ToLatLng())
                    .Include(GmsSphericalUtil.ComputeOffset(span.Center, span.Radius.Meters, 90).ToLatLng())
                    .Include(GmsSphericalUtil.ComputeOffset(span.Center, span.Radius.Meters, 180).ToLatLng())
                    .Include(GmsSphericalUtil.ComputeOffset(span.Center, span.Radius.Meters, 270).ToLatLng());
            }

            return boundsBuilder.Build();
        }

        /// <summary>
        /// Removes this renderer's handler from each shape collection of the given map; the
        /// property handler argument is null, so no per-item handler is touched.
        /// </summary>
        private void UnregisterCollections(CustomMap map)
        {
            UnregisterCollection(map.Pins, CustomPinsOnCollectionChanged, null);
            UnregisterCollection(map.Lines, CustomLinesOnCollectionChanged, null);
            UnregisterCollection(map.Circles, CustomCirclesOnCollectionChanged, null);
            UnregisterCollection(map.Polygons, CustomPolygonsOnCollectionChanged, null);
        }

        /// <summary>
        /// Null collections and collections that do not raise change events are passed over without
        /// error.
        /// </summary>
        private static void UnregisterCollection(IEnumerable collection,
            NotifyCollectionChangedEventHandler observableHandler,
            PropertyChangedEventHandler propertyHandler)
        {
            if (collection == null)
            {
                return;
            }

            if (collection is INotifyCollectionChanged observable)
            {
                observable.CollectionChanged -= observableHandler;
            }

            foreach (object item in collection)
            {
                if (item is INotifyPropertyChanged notifyingItem && propertyHandler != null)
                {
                    notifyingItem.PropertyChanged -= propertyHandler;
                }
            }
        }

        /// <summary>
        /// Assigned to the map's DebugInternalMapObjects so the shared side can print how many
        /// native objects and lookup entries this renderer holds.
        /// </summary>
        public void DebugObjects()
        {
            Console.WriteLine($@"
_polygons: {_polygons.Count}
_circles: {_circles.Count}
_polylines: {_lines.Count}
_allPinMarkers: {_allPinMarkers.Count}
_allPinMarkerOptions: {_allPinMarkerOptions.Count}
_allMarkerPins: {_allMarkerPins.Count}");
        }

        /// <summary>
        /// Fits the camera around the positions of every item in the tapped cluster, animated with
        /// 120 pixels of padding; returning true marks the click as handled.
        /// </summary>
        public bool OnClusterClick(ICluster p0)
        {
            var markers = p0.Items.Cast<CustomMarker>().ToList();
            if (markers.Any())
            {
                var positions = markers.Select(m => m.Position.ToPosition()).ToList();
                FitMapRegionToPositions(positions, true, 120);
            }

            return true;
        }

        /// <summary>
        /// The pin may not be found for the marker id, in which case the hidden event is raised
        /// with null; bottom padding is then removed and the selection cleared.
        /// </summary>
        public void OnInfoWindowClose(Marker marker)
        {
            _allMarkerPins.TryGetValue(marker.Id, out CustomPin customPin);
            _formsMap.RaiseOnCalloutHidden(customPin?.RelatedObject);
            _selectedMarker = null;
            NativeMap.SetPadding(0, 100, 0, 0);
        }
    }
}
