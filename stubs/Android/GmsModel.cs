// Stand-in for Google Play services maps model types (Android.Gms.Maps.Model): LatLng,
// LatLngBounds, markers, polylines, polygons, circles, their options and bitmap descriptors.
// Shapes remember what they were given; Remove() takes them off their map.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = Math.Max(-90, Math.Min(90, latitude));
            Longitude = longitude >= -180 && longitude < 180 ? longitude : ((longitude - 180) % 360 + 360) % 360 - 180;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override string ToString() => FormattableString.Invariant($"lat/lng: ({Latitude},{Longitude})");
    }

    public class LatLngBounds : Java.Lang.Object
    {
        /// <summary>
        /// This stub makes no check here; the real constructor throws when the southwest latitude
        /// lies north of the northeast latitude.
        /// </summary>
        public LatLngBounds(LatLng southwest, LatLng northeast)
        {
            Southwest = southwest;
            Northeast = northeast;
        }

        public LatLng Southwest { get; }

        public LatLng Northeast { get; }

        public sealed class Builder : Java.Lang.Object
        {
            private readonly List<LatLng> _points = new List<LatLng>();

            public Builder Include(LatLng point)
            {
                _points.Add(point);
                return this;
            }

            /// <summary>Throws when nothing was included.</summary>
            public LatLngBounds Build()
            {
                if (_points.Count == 0)
                {
                    throw new InvalidOperationException("no included points");
                }

                // This stub takes the plain minimum and maximum longitude, so points on both sides
                // of the 180th meridian give a box spanning most of the globe; the real builder
                // picks the narrower span, which may cross that meridian.
                return new LatLngBounds(new LatLng(_points.Min(p => p.Latitude), _points.Min(p => p.Longitude)),
                    new LatLng(_points.Max(p => p.Latitude), _points.Max(p => p.Longitude)));
            }
        }
    }

    public class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom)
        {
            Target = target;
            Zoom = zoom;
        }

        public LatLng Target { get; }

        public float Zoom { get; }
    }

    public class VisibleRegion : Java.Lang.Object
    {
        public VisibleRegion(LatLngBounds bounds)
        {
            LatLngBounds = bounds;
        }

        public LatLngBounds LatLngBounds { get; }
    }

    public class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(string description, int width, int height)
        {
            Description = description;
            Width = width;
            Height = height;
        }

        /// <summary>What the icon shows: resource names and quoted texts joined by "+".</summary>
        public string Description { get; }

        public int Width { get; }

        public int Height { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBitmap(global::Android.Graphics.Bitmap image) => new BitmapDescriptor(image.Description, image.Width, image.Height);

        /// <summary>
        /// The size is fixed at 48 by 48 here, whatever the size of the drawable.
        /// </summary>
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor(global::Android.Content.Res.ResourceTable.NameOf(resourceId), 48, 48);

        public static BitmapDescriptor DefaultMarker() => new BitmapDescriptor("default marker", 48, 48);
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public float AnchorU { get; private set; } = 0.5f;
        public float AnchorV { get; private set; } = 1f;
        public float ZIndex { get; private set; }
        public BitmapDescriptor Icon { get; private set; }

        public MarkerOptions SetPosition(LatLng latlng) { Position = latlng; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { Snippet = snippet; return this; }
        public MarkerOptions Anchor(float u, float v) { AnchorU = u; AnchorV = v; return this; }
        public MarkerOptions InvokeZIndex(float zIndex) { ZIndex = zIndex; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
    }

    public class Marker : Java.Lang.Object
    {
        private readonly GoogleMap _map;

        internal Marker(GoogleMap map, string id, MarkerOptions options)
        {
            _map = map;
            Id = id;
            Position = options.Position ?? new LatLng(0, 0);
            Title = options.Title;
            Snippet = options.Snippet;
            Icon = options.Icon ?? BitmapDescriptorFactory.DefaultMarker();
            ZIndex = options.ZIndex;
            AnchorU = options.AnchorU;
            AnchorV = options.AnchorV;
        }

        public string Id { get; }
        public LatLng Position { get; set; }
        public string Title { get; set; }
        public string Snippet { get; set; }
        /// <summary>
        /// In this stub the icon, z-index and anchor are fixed when the marker is created; the real
        /// Marker has a setter for each.
        /// </summary>
        public BitmapDescriptor Icon { get; }
        public float ZIndex { get; }
        public float AnchorU { get; }
        public float AnchorV { get; }
        public bool IsRemoved { get; private set; }
        /// <summary>
        /// This stub only stores the flag and nothing in it reads it; on a real map a hidden marker
        /// is not drawn and cannot be tapped.
        /// </summary>
        public bool IsVisible { get; set; } = true;

        public bool IsInfoWindowShown => _map.InfoWindowMarker == this;

        public void ShowInfoWindow() => _map.ShowInfoWindow(this);

        public void HideInfoWindow()
        {
            if (IsInfoWindowShown)
            {
                _map.HideInfoWindow();
            }
        }

        public void Remove()
        {
            if (!IsRemoved)
            {
                IsRemoved = true;
                _map.Remove(this);
            }
        }

        public override string ToString() => $"{Id} '{Title}' {Position} [{Icon.Description}]";
    }

    public class PolylineOptions : Java.Lang.Object
    {
        public List<LatLng> Points { get; } = new List<LatLng>();
        public int Color { get; private set; } = unchecked((int)0xff000000);
        public float Width { get; private set; } = 10f;

        public PolylineOptions Add(params LatLng[] points) { Points.AddRange(points); return this; }
        public PolylineOptions InvokeColor(int color) { Color = color; return this; }
        public PolylineOptions InvokeWidth(float width) { Width = width; return this; }
    }

    public class PolygonOptions : Java.Lang.Object
    {
        public List<LatLng> Points { get; } = new List<LatLng>();
        public int FillColor { get; private set; }
        public int StrokeColor { get; private set; } = unchecked((int)0xff000000);
        public float StrokeWidth { get; private set; } = 10f;

        public PolygonOptions Add(params LatLng[] points) { Points.AddRange(points); return this; }
        public PolygonOptions InvokeFillColor(int color) { FillColor = color; return this; }
        public PolygonOptions InvokeStrokeColor(int color) { StrokeColor = color; return this; }
        public PolygonOptions InvokeStrokeWidth(float width) { StrokeWidth = width; return this; }
    }

    public class CircleOptions : Java.Lang.Object
    {
        public LatLng Center { get; private set; }
        public double Radius { get; private set; }
        public int FillColor { get; private set; }
        public int StrokeColor { get; private set; } = unchecked((int)0xff000000);
        public float StrokeWidth { get; private set; } = 10f;

        public CircleOptions InvokeCenter(LatLng center) { Center = center; return this; }
        public CircleOptions InvokeRadius(double radius) { Radius = radius; return this; }
        public CircleOptions InvokeFillColor(int color) { FillColor = color; return this; }
        public CircleOptions InvokeStrokeColor(int color) { StrokeColor = color; return this; }
        public CircleOptions InvokeStrokeWidth(float width) { StrokeWidth = width; return this; }
    }

    /// <summary>Base of the shapes a map keeps: an id and removal from the map.</summary>
    public abstract class MapShape : Java.Lang.Object
    {
        private readonly GoogleMap _map;

        internal MapShape(GoogleMap map, string id)
        {
            _map = map;
            Id = id;
        }

        public string Id { get; }

        public void Remove() => _map.Remove(this);
    }

    public class Polyline : MapShape
    {
        internal Polyline(GoogleMap map, string id, PolylineOptions options) : base(map, id)
        {
            Points = options.Points.ToList();
            Color = options.Color;
            Width = options.Width;
        }

        public IList<LatLng> Points { get; }
        public int Color { get; }
        public float Width { get; }
    }

    public class Polygon : MapShape
    {
        internal Polygon(GoogleMap map, string id, PolygonOptions options) : base(map, id)
        {
            Points = options.Points.ToList();
            FillColor = options.FillColor;
            StrokeColor = options.StrokeColor;
            StrokeWidth = options.StrokeWidth;
        }

        public IList<LatLng> Points { get; }
        public int FillColor { get; }
        public int StrokeColor { get; }
        public float StrokeWidth { get; }
    }

    public class Circle : MapShape
    {
        internal Circle(GoogleMap map, string id, CircleOptions options) : base(map, id)
        {
            Center = options.Center;
            Radius = options.Radius;
            FillColor = options.FillColor;
            StrokeColor = options.StrokeColor;
            StrokeWidth = options.StrokeWidth;
        }

        public LatLng Center { get; }
        public double Radius { get; }
        public int FillColor { get; }
        public int StrokeColor { get; }
        public float StrokeWidth { get; }
    }
}
