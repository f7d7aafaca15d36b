/*
 * Draws map markers for the Google Maps clustering utility. Single items that are CustomMarker
 * fill in their own marker options, then receive the created Marker and are announced through
 * OnClusterItemRenderedEvent. Clusters get a bitmap badge showing their item count. The badge
 * comes from one of three icon generators, chosen by cluster size; each is built once in the
 * constructor with its own background drawable and a shared text style. The chosen generator's
 * content padding is reset before each badge, using fixed values scaled by the density passed in.
 */
using System;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Core.Content.Resources;
using Com.Google.Maps.Android.Clustering;
using Com.Google.Maps.Android.Clustering.View;
using Com.Google.Maps.Android.UI;

namespace MapControl.Android
{
    public class CustomClusterRenderer : DefaultClusterRenderer
    {
        /// <summary>
        /// Density used to scale badge paddings. Each padding is written for a density of 420 and
        /// computed as value * _dpi / 420 in integer arithmetic, so at 210 the 83 becomes 17430 /
        /// 420 = 41.
        /// </summary>
        private readonly int _dpi;
        private readonly IconGenerator _mClusterIconGeneratorSml;
        private readonly IconGenerator _mClusterIconGeneratorMed;
        private readonly IconGenerator _mClusterIconGeneratorBig;
        public event Action<CustomMarker> OnClusterItemRenderedEvent;

        public CustomClusterRenderer(Context context, GoogleMap googleMap, ClusterManager clusterManager,
            int dpi) : base(context, googleMap, clusterManager)
        {
            _dpi = dpi;
            _mClusterIconGeneratorSml = new IconGenerator(context);
            _mClusterIconGeneratorMed = new IconGenerator(context);
            _mClusterIconGeneratorBig = new IconGenerator(context);
            var drawableSml = ResourcesCompat.GetDrawable(context.Resources, Resource.Drawable.m1, null);
            var drawableMed = ResourcesCompat.GetDrawable(context.Resources, Resource.Drawable.m3, null);
            var drawableBig = ResourcesCompat.GetDrawable(context.Resources, Resource.Drawable.m5, null);
            SetupIconGen(_mClusterIconGeneratorSml, drawableSml, context);
            SetupIconGen(_mClusterIconGeneratorMed, drawableMed, context);
            SetupIconGen(_mClusterIconGeneratorBig, drawableBig, context);
        }

        private void SetupIconGen(IconGenerator generator, Drawable drawable, Context context)
        {
            generator.SetTextAppearance(Resource.Style.iconGenText);
            generator.SetBackground(drawable);
        }

        /// <summary>
        /// Items that are not CustomMarker keep the default options the base renderer supplies.
        /// </summary>
        protected override void OnBeforeClusterItemRendered(Java.Lang.Object p0, MarkerOptions p1)
        {
            if (!(p0 is CustomMarker customMarker))
            {
                return;
            }

            customMarker.InitializeMarkerOptions(p1);
        }

        protected override void OnClusterItemRendered(Java.Lang.Object p0, Marker p1)
        {
            base.OnClusterItemRendered(p0, p1);

            if (!(p0 is CustomMarker customMarker))
            {
                return;
            }

            // Stored before the event fires so handlers can reach the live map marker through the
            // CustomMarker.
            customMarker.Marker = p1;
            OnClusterItemRenderedEvent?.Invoke(customMarker);
        }

        protected override void OnBeforeClusterRendered(ICluster cluster, MarkerOptions markerOptions)
        {
            // Sizes above 19 use the big badge, 10 to 19 the medium one, and 9 or fewer the small
            // one. For the big badge, counts above 99 get left padding 60 instead of 83 at density
            // 420.
            if (cluster.Size > 19)
            {
                _mClusterIconGeneratorBig.SetContentPadding(
                    cluster.Size > 99 ? 60 * _dpi / 420 : 83 * _dpi / 420,
                    73 * _dpi / 420, 0, 0);
                CreateClusterIcon(cluster.Size, markerOptions, _mClusterIconGeneratorBig);
            }
            else if (cluster.Size > 9)
            {
                _mClusterIconGeneratorMed.SetContentPadding(48 * _dpi / 420, 40 * _dpi / 420, 0, 0);
                CreateClusterIcon(cluster.Size, markerOptions, _mClusterIconGeneratorMed);
            }
            else
            {
                _mClusterIconGeneratorSml.SetContentPadding(50 * _dpi / 420, 24 * _dpi / 420, 0, 0);
                CreateClusterIcon(cluster.Size, markerOptions, _mClusterIconGeneratorSml);
            }
        }
        private static void CreateClusterIcon(int clusterSize, MarkerOptions markerOptions, IconGenerator iconGenerator)
        {
            // The generator renders the count as text over its background. The bitmap and
            // descriptor wrappers are released once the icon is set, and the cluster's z index
            // comes from Constants.ZIndexCluster.
            using (Bitmap iconBitmap = iconGenerator.MakeIcon(clusterSize.ToString()))
            {
                using (BitmapDescriptor icon = BitmapDescriptorFactory.FromBitmap(iconBitmap))
                {
                    markerOptions.SetIcon(icon);
                    markerOptions.InvokeZIndex(Constants.ZIndexCluster);
                }
            }
        }

        protected override void OnClusterRendered(ICluster p0, Marker p1)
        {
            base.OnClusterRendered(p0, p1);

            if (!(p0 is CustomMarker customMarker))
            {
                return;
            }

            customMarker.Marker = p1;
        }
    }
}
