/*
 * Extends the Xamarin.Forms map with a bindable pin collection, overlay collections for lines,
 * circles and polygons, and events that a platform renderer raises. The renderer registers itself
 * through IMapFunctions.SetRenderer, which stores it in the read-only RendererFunctions property.
 * It then calls the Raise methods to forward map-ready, marker-click, callout, dispose and layout
 * notifications to subscribers. Each constructor derives the initial MapRegion from a
 * CustomMapSpan.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

using MapControl.Interfaces;

namespace MapControl.Logic.Maps
{
    public class CustomMap : Map, IMapFunctions
    {
        /// <summary>
        /// These are public delegate fields, not events, so any code holding the map can replace or
        /// invoke them directly.
        /// </summary>
        public Action DebugInternalMapObjects;
        public Action HideCallout;
        public Action<Guid> GetIsCalloutShown;

        /// <summary>
        /// This is the center point used by the parameterless constructor.
        /// </summary>
        private static readonly double _defaultLatitude = 40.71427;
        private static readonly double _defaultLongitude = -74.00597;

        /// <summary>
        /// A BindableProperty default value is one instance shared by every map, so the constructor
        /// assigns each map its own collection.
        /// </summary>
        public static readonly BindableProperty PinsProperty =
            BindableProperty.Create(nameof(Pins), typeof(ObservableRangeCollection<CustomPin>), typeof(CustomMap), new ObservableRangeCollection<CustomPin>(), BindingMode.OneWay);

        public ObservableRangeCollection<CustomPin> Pins
        {
            get { return (ObservableRangeCollection<CustomPin>) GetValue(PinsProperty); }
            set { SetValue(PinsProperty, value); }
        }

        /// <summary>
        /// The key is private, so SetValue through the key is possible only inside this class; the
        /// public setter below uses it, so callers can still assign through the CLR property.
        /// </summary>
        private static readonly BindablePropertyKey RendererFunctionsPropertyKey = BindableProperty.CreateReadOnly(nameof(RendererFunctions), typeof(IRendererFunctions),
                                                                    typeof(CustomMap), null);
        public static readonly BindableProperty RendererFunctionsProperty = RendererFunctionsPropertyKey.BindableProperty;
        public IRendererFunctions RendererFunctions
        {
            get { return (IRendererFunctions)GetValue(RendererFunctionsProperty); }
            set { SetValue(RendererFunctionsPropertyKey, value); }
        }

        public ObservableRangeCollection<CustomPolyline> Lines { get; set; }
        public ObservableRangeCollection<CustomCircle> Circles { get; set; }
        public ObservableRangeCollection<CustomPolygon> Polygons { get; set; }
        public MapSpan MapRegion { get; set; }
        public CustomMapSpan CustomMapRegion { get; set; }

        public event Action OnMapReady;
        public event Action<object> OnMarkerClicked;
        public event Action<object> OnCalloutShown;
        public event Action<object> OnCalloutHidden;
        public event Action OnBeforeDispose;
        public event Action OnLayoutChange;


        /// <summary>
        /// The span extends 25 degrees on each side of the default point, for example top 65.71427
        /// and bottom 15.71427. That gives a span 50 degrees tall and 50 degrees wide, which
        /// CustomMapSpan then pads.
        /// </summary>
        public CustomMap() : this(
            new CustomMapSpan(new Position(_defaultLatitude, _defaultLongitude), _defaultLatitude + 25, _defaultLongitude + 25,
                              _defaultLatitude - 25, _defaultLongitude - 25))
        {
        }

        public CustomMap(CustomMapSpan region)
        {
            CustomMapRegion = region;
            // MapRegion uses the unpadded size, while CustomMapRegion keeps the padded edges for
            // containment tests.
            MapRegion = region.GetMapRegion();
            MapType = MapType.Street;
            Pins = new ObservableRangeCollection<CustomPin>();
            Lines = new ObservableRangeCollection<CustomPolyline>();
            Circles = new ObservableRangeCollection<CustomCircle>();
            Polygons = new ObservableRangeCollection<CustomPolygon>();
        }

        /// <summary>
        /// This is a bindable delegate that takes a string and a set of pins and returns one pin;
        /// it is null by default.
        /// </summary>
        public static readonly BindableProperty GetClusteredPinProperty = BindableProperty.Create(nameof(GetClusteredPin), typeof(Func<string, IEnumerable<CustomPin>, CustomPin>), typeof(CustomMap), null, BindingMode.OneWay);

        public Func<string, IEnumerable<CustomPin>, CustomPin> GetClusteredPin
        {
            get { return (Func<string, IEnumerable<CustomPin>, CustomPin>)GetValue(GetClusteredPinProperty); }
            set { SetValue(GetClusteredPinProperty, value); }
        }

        public TimeSpan ClusteringAlgorithmTime { get; set; }
        public TimeSpan OnMapRegionChangedTime { get; set; }
        public TimeSpan OnMapRegionChangedTime1 { get; set; }
        public TimeSpan OnMapRegionChangedTime2 { get; set; }
        public TimeSpan OnMapRegionChangedTime3 { get; set; }
        public TimeSpan OnMapRegionChangedTime4 { get; set; }

        public int OnMapRegionChangedCount { get; set; }
        public int ClusteringAlgorithmCount { get; set; }

        /// <summary>
        /// This is an explicit interface implementation, so the renderer can set itself only
        /// through an IMapFunctions reference.
        /// </summary>
        void IMapFunctions.SetRenderer(IRendererFunctions renderer)
        {
            RendererFunctions = renderer;
        }

        public void RaiseOnMapReady()
        {
            // Logs whether any handler is attached before raising the event.
            Console.WriteLine(string.Format("Raising OnMapReady, listener is: {0}", this.OnMapReady != null));
            // The null-conditional invoke makes raising with no subscribers a no-op; every Raise
            // method below follows the same pattern.
            OnMapReady?.Invoke();
        }

        /// <summary>
        /// The renderer's object is passed to handlers unchanged.
        /// </summary>
        public void RaiseOnMarkerClicked(object relatedObject)
        {
            OnMarkerClicked?.Invoke(relatedObject);
        }

        public void RaiseOnCalloutShown(object relatedObject)
        {
            OnCalloutShown?.Invoke(relatedObject);
        }

        public void RaiseOnCalloutHidden(object relatedObject)
        {
            OnCalloutHidden?.Invoke(relatedObject);
        }

        public void RaiseOnBeforeDispose()
        {
            OnBeforeDispose?.Invoke();
        }

        public void RaiseOnLayoutChange()
        {
            OnLayoutChange?.Invoke();
        }
    }

}
