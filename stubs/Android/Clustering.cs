// Stand-in for the Google Maps Android utility library: clustering (ClusterManager, ICluster,
// IClusterItem, DefaultClusterRenderer) and the icon generator. Cluster() groups the items later
// on the UI loop with the distance-based rule (items within 100 dp of a group's first item at the
// current zoom) and the renderer puts markers on the map through its callbacks: a group of at
// least MinClusterSize items becomes one cluster marker, smaller groups one marker per item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;

namespace Com.Google.Maps.Android.Clustering
{
    public interface IClusterItem
    {
        LatLng Position { get; }

        string Snippet { get; }

        string Title { get; }
    }

    public interface ICluster
    {
        LatLng Position { get; }

        ICollection Items { get; }

        int Size { get; }
    }

    internal sealed class StaticCluster : Java.Lang.Object, ICluster
    {
        private readonly List<Java.Lang.Object> _items = new List<Java.Lang.Object>();

        public StaticCluster(LatLng position)
        {
            Position = position;
        }

        public LatLng Position { get; }

        public ICollection Items => _items;

        public int Size => _items.Count;

        public void Add(Java.Lang.Object item) => _items.Add(item);
    }

    public class ClusterManager : Java.Lang.Object, GoogleMap.IOnMarkerClickListener
    {
        private const double MaxDistanceDp = 100;

        private readonly GoogleMap _map;
        private readonly List<Java.Lang.Object> _items = new List<Java.Lang.Object>();
        private View.IClusterRenderer _renderer;
        private IOnClusterClickListener _clusterClickListener;
        private bool _clusterPending;

        public ClusterManager(Context context, GoogleMap map)
        {
            _map = map;
            _renderer = new View.DefaultClusterRenderer(context, map, this);
        }

        public View.IClusterRenderer Renderer
        {
            get => _renderer;
            set
            {
                _renderer?.OnRemove();
                _renderer = value;
                Cluster();
            }
        }

        public void SetOnClusterClickListener(IOnClusterClickListener listener) => _clusterClickListener = listener;

        public void AddItems(ICollection items)
        {
            foreach (Java.Lang.Object item in items)
            {
                if (!_items.Contains(item))
                {
                    _items.Add(item);
                }
            }
        }

        public void RemoveItem(Java.Lang.Object item) => _items.Remove(item);

        /// <summary>Groups the items and renders the groups, later on the UI loop.</summary>
        public void Cluster()
        {
            if (_clusterPending)
            {
                return;
            }

            _clusterPending = true;
            Looper.MainLooper.Post(() =>
            {
                _clusterPending = false;
                if (!_map.IsDisposed)
                {
                    _renderer?.OnClustersChanged(ComputeClusters());
                }
            });
        }

        /// <summary>
        /// Only cluster markers are looked up here; the library also passes clicks on item markers
        /// to an item click listener.
        /// </summary>
        public bool OnMarkerClick(Marker marker)
        {
            ICluster cluster = (_renderer as View.DefaultClusterRenderer)?.GetCluster(marker);
            return cluster != null && _clusterClickListener != null && _clusterClickListener.OnClusterClick(cluster);
        }

        private List<ICluster> ComputeClusters()
        {
            // Positions in world fractions (0..1, Web Mercator); the span is 100 dp at this zoom.
            double span = MaxDistanceDp / Math.Pow(2, Math.Floor(_map.CameraPosition.Zoom)) / 256;
            var points = _items.Select(i => (Item: i, Position: ((IClusterItem)i).Position))
                .Select(p => (p.Item, p.Position, X: (p.Position.Longitude + 180) / 360, Y: WorldY(p.Position.Latitude)))
                .ToList();
            var assigned = new HashSet<Java.Lang.Object>();
            var clusters = new List<ICluster>();
            foreach (var candidate in points)
            {
                if (assigned.Contains(candidate.Item))
                {
                    continue;
                }

                var cluster = new StaticCluster(candidate.Position);
                // An item joins the first group whose box it falls in and stays there; the
                // library's distance-based algorithm also moves an already grouped item to a later
                // group whose first item is nearer.
                foreach (var near in points.Where(p => !assigned.Contains(p.Item)
                    && Math.Abs(p.X - candidate.X) <= span / 2 && Math.Abs(p.Y - candidate.Y) <= span / 2))
                {
                    assigned.Add(near.Item);
                    cluster.Add(near.Item);
                }

                clusters.Add(cluster);
            }

            return clusters;
        }

        private static double WorldY(double latitude)
        {
            double sin = Math.Sin(Math.Max(-85.05112878, Math.Min(85.05112878, latitude)) * Math.PI / 180);
            return 0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI);
        }

        public interface IOnClusterClickListener
        {
            bool OnClusterClick(ICluster p0);
        }
    }
}

namespace Com.Google.Maps.Android.Clustering.View
{
    public interface IClusterRenderer
    {
        void OnClustersChanged(IEnumerable<ICluster> clusters);

        void OnRemove();
    }

    public class DefaultClusterRenderer : Java.Lang.Object, IClusterRenderer
    {
        private readonly GoogleMap _map;
        private readonly Dictionary<Java.Lang.Object, Marker> _itemMarkers = new Dictionary<Java.Lang.Object, Marker>();
        private readonly Dictionary<Marker, ICluster> _clusterMarkers = new Dictionary<Marker, ICluster>();

        public DefaultClusterRenderer(Context context, GoogleMap map, ClusterManager clusterManager)
        {
            _map = map;
        }

        public int MinClusterSize { get; set; } = 4;

        internal ICluster GetCluster(Marker marker) => _clusterMarkers.TryGetValue(marker, out ICluster cluster) ? cluster : null;

        /// <summary>Item markers that stay items are kept; cluster markers are made anew.</summary>
        public virtual void OnClustersChanged(IEnumerable<ICluster> clusters)
        {
            foreach (Marker marker in _clusterMarkers.Keys.ToList())
            {
                marker.Remove();
            }

            _clusterMarkers.Clear();
            var shownItems = new HashSet<Java.Lang.Object>();
            foreach (ICluster cluster in clusters)
            {
                if (cluster.Size >= MinClusterSize)
                {
                    var options = new MarkerOptions().SetPosition(cluster.Position);
                    OnBeforeClusterRendered(cluster, options);
                    Marker marker = _map.AddMarker(options);
                    _clusterMarkers[marker] = cluster;
                    OnClusterRendered(cluster, marker);
                    continue;
                }

                foreach (Java.Lang.Object item in cluster.Items)
                {
                    shownItems.Add(item);
                    if (_itemMarkers.ContainsKey(item))
                    {
                        continue;
                    }

                    var options = new MarkerOptions().SetPosition(((IClusterItem)item).Position);
                    OnBeforeClusterItemRendered(item, options);
                    Marker marker = _map.AddMarker(options);
                    _itemMarkers[item] = marker;
                    OnClusterItemRendered(item, marker);
                }
            }

            foreach (var gone in _itemMarkers.Where(p => !shownItems.Contains(p.Key)).ToList())
            {
                gone.Value.Remove();
                _itemMarkers.Remove(gone.Key);
            }
        }

        public virtual void OnRemove()
        {
            foreach (Marker marker in _itemMarkers.Values.Concat(_clusterMarkers.Keys).ToList())
            {
                marker.Remove();
            }

            _itemMarkers.Clear();
            _clusterMarkers.Clear();
        }

        protected virtual void OnBeforeClusterItemRendered(Java.Lang.Object item, MarkerOptions markerOptions)
        {
        }

        protected virtual void OnClusterItemRendered(Java.Lang.Object clusterItem, Marker marker)
        {
        }

        /// <summary>The default cluster icon: a bubble with the item count.</summary>
        protected virtual void OnBeforeClusterRendered(ICluster cluster, MarkerOptions markerOptions)
        {
            // The bubble shows the exact count in this stub; the library's renderer rounds counts
            // of 10 or more down to a bucket with a plus, so 23 shows as 20+, and colours the
            // bubble by that bucket.
            markerOptions.SetIcon(new global::Com.Google.Maps.Android.UI.IconGenerator(null).MakeIconDescriptor(cluster.Size.ToString()));
        }

        protected virtual void OnClusterRendered(ICluster cluster, Marker marker)
        {
        }
    }
}

namespace Com.Google.Maps.Android.UI
{
    using global::Android.Graphics;
    using global::Android.Graphics.Drawables;

    /// <summary>Makes a bubble icon with a text on a background drawable.</summary>
    public class IconGenerator : Java.Lang.Object
    {
        private Drawable _background;
        private int _paddingLeft;
        private int _paddingTop;
        private int _paddingRight;
        private int _paddingBottom;

        public IconGenerator(Context context)
        {
        }

        public int TextAppearance { get; private set; }

        public void SetTextAppearance(int resid) => TextAppearance = resid;

        public void SetBackground(Drawable background) => _background = background;

        public void SetContentPadding(int left, int top, int right, int bottom)
        {
            _paddingLeft = left;
            _paddingTop = top;
            _paddingRight = right;
            _paddingBottom = bottom;
        }

        public Bitmap MakeIcon(string text)
        {
            var content = new List<string>();
            if (_background != null)
            {
                content.Add(_background.Name);
            }

            content.Add("'" + text + "'");
            var bounds = new Rect();
            // Here the text is measured at a fixed size, the text appearance set above is ignored,
            // and the bitmap only records the background name and the quoted text; the library
            // lays out a view with that appearance and draws it into the bitmap.
            new Paint { TextSize = 40 }.GetTextBounds(text, 0, text.Length, bounds);
            var bitmap = Bitmap.CreateBitmap(bounds.Width() + _paddingLeft + _paddingRight, bounds.Height() + _paddingTop + _paddingBottom, Bitmap.Config.Argb8888);
            bitmap.Content.AddRange(content);
            return bitmap;
        }

        internal BitmapDescriptor MakeIconDescriptor(string text) => BitmapDescriptorFactory.FromBitmap(MakeIcon(text));
    }
}
