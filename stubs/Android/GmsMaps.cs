// Stand-in for Google Play services maps (Android.Gms.Maps, Android.Gms.Common): MapView,
// GoogleMap, camera updates, the projection, MapsInitializer and the Play services check.
// GoogleMap keeps what is put on it (markers, lines, polygons, circles, padding, camera, open
// callout) for the device to show; GetMapAsync answers later on the UI thread, and every camera
// move raises CameraIdle later on it, as on a phone. The camera uses Web Mercator with 256 dp
// tiles on a 420 dpi screen.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    public static class GooglePlayServicesUtil
    {
        /// <summary>
        /// Always reports success in this stub, whatever the device has; the real check can report
        /// Play services as missing, out of date or disabled.
        /// </summary>
        public static int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
    }
}

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public static class MapsInitializer
    {
        /// <summary>
        /// Always returns success and sets nothing up in this stub; the real call can fail on a
        /// device without usable Play services.
        /// </summary>
        public static int Initialize(Context context) => global::Android.Gms.Common.ConnectionResult.Success;
    }

    public class MapView : global::Android.Views.View
    {
        public MapView(Context context) : base(context)
        {
        }

        /// <summary>The map this view shows; created by the first GetMapAsync.</summary>
        public GoogleMap Map { get; private set; }

        /// <summary>
        /// OnCreate and OnResume do nothing in this stub; the real MapView needs its host's
        /// lifecycle calls forwarded to it before it draws a map.
        /// </summary>
        public void OnCreate(Bundle savedInstanceState)
        {
        }

        public void OnResume()
        {
        }

        /// <summary>The callback gets the map later, on the UI loop, never during this call.</summary>
        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            if (Map == null)
            {
                Map = new GoogleMap(this);
            }

            GoogleMap map = Map;
            Looper.MainLooper.Post(() =>
            {
                if (!IsDisposed && !map.IsDisposed)
                {
                    callback.OnMapReady(map);
                }
            });
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            Map?.OnViewResized();
        }

        protected override void Dispose(bool disposing)
        {
            Map?.Dispose();
            base.Dispose(disposing);
        }
    }

    public class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(Func<GoogleMap, CameraPosition> apply)
        {
            Apply = apply;
        }

        internal Func<GoogleMap, CameraPosition> Apply { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLng(LatLng latLng) => new CameraUpdate(map => new CameraPosition(latLng, map.CameraPosition.Zoom));

        /// <summary>
        /// The zoom is stored exactly as given here, with no clamping; the real map keeps the zoom
        /// within the range it supports.
        /// </summary>
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(map => new CameraPosition(latLng, zoom));

        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate(map => map.CameraFor(bounds, padding));
    }

    public class Projection : Java.Lang.Object
    {
        internal Projection(VisibleRegion visibleRegion)
        {
            VisibleRegion = visibleRegion;
        }

        public VisibleRegion VisibleRegion { get; }
    }

    public class GoogleMap : Java.Lang.Object
    {
        private const float MinZoom = 2f;
        private const float MaxZoom = 21f;
        private const double MaxLatitude = 85.05112878;

        private static readonly List<GoogleMap> Live = new List<GoogleMap>();

        private readonly MapView _view;
        private readonly List<Marker> _markers = new List<Marker>();
        private readonly List<Polyline> _polylines = new List<Polyline>();
        private readonly List<Polygon> _polygons = new List<Polygon>();
        private readonly List<Circle> _circles = new List<Circle>();
        private int _nextId;
        private bool _cameraIdlePending;
        private EventHandler _cameraIdle;
        private IOnCameraIdleListener _cameraIdleListener;
        private IOnMarkerClickListener _markerClickListener;
        private IInfoWindowAdapter _infoWindowAdapter;
        private IOnInfoWindowCloseListener _infoWindowCloseListener;

        internal GoogleMap(MapView view)
        {
            _view = view;
            CameraPosition = new CameraPosition(new LatLng(0, 0), MinZoom);
            lock (Live)
            {
                Live.Add(this);
            }
        }

        /// <summary>Maps in use, newest last.</summary>
        public static IReadOnlyList<GoogleMap> Instances
        {
            get { lock (Live) { return Live.ToList(); } }
        }

        public IReadOnlyList<Marker> Markers => _markers.ToList();
        public IReadOnlyList<Polyline> Polylines => _polylines.ToList();
        public IReadOnlyList<Polygon> Polygons => _polygons.ToList();
        public IReadOnlyList<Circle> Circles => _circles.ToList();

        /// <summary>Left, top, right, bottom in px.</summary>
        public int[] Padding { get; private set; } = new int[4];

        public CameraPosition CameraPosition { get; private set; }

        public Marker InfoWindowMarker { get; private set; }

        /// <summary>The contents the info window adapter gave for the open callout (null: title and snippet).</summary>
        public global::Android.Views.View InfoWindowView { get; private set; }

        /// <summary>
        /// Only the bounding box is given in this stub; the real projection also converts between
        /// screen points and coordinates, and its visible region also gives the four corners.
        /// </summary>
        public Projection Projection => new Projection(new VisibleRegion(VisibleBounds()));

        public event EventHandler CameraIdle
        {
            add { _cameraIdle += value; }
            remove { _cameraIdle -= value; }
        }

        public void SetOnCameraIdleListener(IOnCameraIdleListener listener)
        {
            // The CameraIdle event is carried by this same listener slot, so clearing it clears both.
            _cameraIdleListener = listener;
            if (listener == null)
            {
                _cameraIdle = null;
            }
        }

        public void SetOnMarkerClickListener(IOnMarkerClickListener listener) => _markerClickListener = listener;

        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) => _infoWindowAdapter = adapter;

        public void SetOnInfoWindowCloseListener(IOnInfoWindowCloseListener listener) => _infoWindowCloseListener = listener;

        public void SetPadding(int left, int top, int right, int bottom) => Padding = new[] { left, top, right, bottom };

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(this, "m" + _nextId++, options);
            _markers.Add(marker);
            return marker;
        }

        public Polyline AddPolyline(PolylineOptions options) => Add(_polylines, new Polyline(this, "pl" + _nextId++, options));

        public Polygon AddPolygon(PolygonOptions options) => Add(_polygons, new Polygon(this, "pg" + _nextId++, options));

        public Circle AddCircle(CircleOptions options) => Add(_circles, new Circle(this, "ci" + _nextId++, options));

        public void MoveCamera(CameraUpdate update)
        {
            CameraPosition = update.Apply(this);
            RaiseCameraIdleLater();
        }

        public void AnimateCamera(CameraUpdate update) => AnimateCamera(update, 0, null);

        /// <summary>The animation ends at once; its callback and CameraIdle come later on the UI loop.</summary>
        public void AnimateCamera(CameraUpdate update, int durationMs, ICancelableCallback callback)
        {
            // durationMs is ignored and OnCancel is never called in this stub; the real map moves
            // over the given duration and cancels the callback when another camera change
            // interrupts it.
            CameraPosition = update.Apply(this);
            if (callback != null)
            {
                Looper.MainLooper.Post(callback.OnFinish);
            }

            RaiseCameraIdleLater();
        }

        /// <summary>A tap on a marker: the click listener first; unless it consumed the tap the callout opens and the camera centres on the marker.</summary>
        public void ClickMarker(Marker marker)
        {
            if (_markerClickListener != null && _markerClickListener.OnMarkerClick(marker))
            {
                return;
            }

            ShowInfoWindow(marker);
            AnimateCamera(CameraUpdateFactory.NewLatLng(marker.Position));
        }

        /// <summary>Markers with neither title nor snippet get no info window.</summary>
        internal void ShowInfoWindow(Marker marker)
        {
            if (marker.IsRemoved || (marker.Title == null && marker.Snippet == null))
            {
                return;
            }

            if (InfoWindowMarker != null && InfoWindowMarker != marker)
            {
                HideInfoWindow();
            }

            InfoWindowMarker = marker;
            InfoWindowView = _infoWindowAdapter?.GetInfoWindow(marker) ?? _infoWindowAdapter?.GetInfoContents(marker);
        }

        internal void HideInfoWindow()
        {
            Marker marker = InfoWindowMarker;
            if (marker == null)
            {
                return;
            }

            InfoWindowMarker = null;
            InfoWindowView = null;
            _infoWindowCloseListener?.OnInfoWindowClose(marker);
        }

        internal void Remove(Marker marker)
        {
            if (InfoWindowMarker == marker)
            {
                HideInfoWindow();
            }

            _markers.Remove(marker);
        }

        internal void Remove(MapShape shape)
        {
            _polylines.Remove(shape as Polyline);
            _polygons.Remove(shape as Polygon);
            _circles.Remove(shape as Circle);
        }

        internal void OnViewResized() => RaiseCameraIdleLater();

        internal CameraPosition CameraFor(LatLngBounds bounds, int padding)
        {
            // With no laid-out size this stub falls back to the screen size; the real map throws
            // when a bounds update is applied before the view has been laid out.
            GetViewport(out double width, out double height);
            double usableWidth = Math.Max(1, width - Padding[0] - Padding[2] - 2 * padding);
            double usableHeight = Math.Max(1, height - Padding[1] - Padding[3] - 2 * padding);
            double west = X(bounds.Southwest.Longitude), east = X(bounds.Northeast.Longitude);
            double north = Y(bounds.Northeast.Latitude), south = Y(bounds.Southwest.Latitude);
            double tile = TilePixels();
            double zoomX = east - west > 0 ? Math.Log(usableWidth / ((east - west) * tile), 2) : MaxZoom;
            double zoomY = south - north > 0 ? Math.Log(usableHeight / ((south - north) * tile), 2) : MaxZoom;
            return new CameraPosition(new LatLng(Latitude((north + south) / 2), Longitude((west + east) / 2)), Clamp((float)Math.Min(zoomX, zoomY)));
        }

        protected override void Dispose(bool disposing)
        {
            lock (Live)
            {
                Live.Remove(this);
            }

            base.Dispose(disposing);
        }

        private LatLngBounds VisibleBounds()
        {
            GetViewport(out double width, out double height);
            double world = TilePixels() * Math.Pow(2, CameraPosition.Zoom);
            // The camera target sits at the centre of the padded area.
            double targetX = Padding[0] + (width - Padding[0] - Padding[2]) / 2;
            double targetY = Padding[1] + (height - Padding[1] - Padding[3]) / 2;
            double x = X(CameraPosition.Target.Longitude), y = Y(CameraPosition.Target.Latitude);
            double west = x - targetX / world, east = x + (width - targetX) / world;
            double north = Math.Max(0, y - targetY / world), south = Math.Min(1, y + (height - targetY) / world);
            if (east - west >= 1)
            {
                west = 0;
                east = 1;
            }

            return new LatLngBounds(new LatLng(Latitude(south), Longitude(Math.Max(0, west))),
                new LatLng(Latitude(north), Longitude(Math.Min(1, east) - 1e-12)));
        }

        private void RaiseCameraIdleLater()
        {
            if (_cameraIdlePending)
            {
                return;
            }

            _cameraIdlePending = true;
            Looper.MainLooper.Post(() =>
            {
                _cameraIdlePending = false;
                if (IsDisposed)
                {
                    return;
                }

                _cameraIdleListener?.OnCameraIdle();
                _cameraIdle?.Invoke(this, EventArgs.Empty);
            });
        }

        private void GetViewport(out double width, out double height)
        {
            var metrics = (_view.Context?.Resources ?? global::Android.Content.Res.Resources.System).DisplayMetrics;
            width = _view.Width > 0 ? _view.Width : metrics.WidthPixels;
            height = _view.Height > 0 ? _view.Height : metrics.HeightPixels;
        }

        private double TilePixels() => 256 * (_view.Context?.Resources ?? global::Android.Content.Res.Resources.System).DisplayMetrics.Density;

        private static float Clamp(float zoom) => Math.Max(MinZoom, Math.Min(MaxZoom, zoom));

        private static double X(double longitude) => (longitude + 180) / 360;

        private static double Y(double latitude)
        {
            double sin = Math.Sin(Math.Max(-MaxLatitude, Math.Min(MaxLatitude, latitude)) * Math.PI / 180);
            return 0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI);
        }

        private static double Longitude(double x) => x * 360 - 180;

        private static double Latitude(double y) => 90 - 360 * Math.Atan(Math.Exp((y - 0.5) * 2 * Math.PI)) / Math.PI;

        private static T Add<T>(List<T> list, T item)
        {
            list.Add(item);
            return item;
        }

        public interface IInfoWindowAdapter
        {
            global::Android.Views.View GetInfoContents(Marker marker);

            global::Android.Views.View GetInfoWindow(Marker marker);
        }

        public interface IOnInfoWindowCloseListener
        {
            void OnInfoWindowClose(Marker marker);
        }

        public interface IOnMarkerClickListener
        {
            bool OnMarkerClick(Marker marker);
        }

        public interface IOnCameraIdleListener
        {
            void OnCameraIdle();
        }

        public interface ICancelableCallback
        {
            void OnCancel();

            void OnFinish();
        }
    }
}
